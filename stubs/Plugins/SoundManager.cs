// Stand-in for the sound-manager plugin's SoundManager: plays clips through AudioSources held as data
// (the engine stand-in makes no sound). Sounds follow their source transform; one music track at a time.
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    static SoundManager instance;
    static int lastId;
    readonly Dictionary<int, Audio> sounds = new Dictionary<int, Audio>();
    Audio music;

    /// <summary>
    /// Created on first use if the scene has none.
    /// </summary>
    static SoundManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<SoundManager>();
                if (instance == null)
                {
                    instance = new GameObject("SoundManager", typeof(SoundManager)).GetComponent<SoundManager>();
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Plays the clip at the source transform, which the sound then follows. Returns the sound's id.
    /// </summary>
    public static int PlaySound(AudioClip clip, float volume, bool loop, Transform sourceTransform)
    {
        var audio = Instance.Play(clip, volume, loop);
        audio.sourceTransform = sourceTransform;
        if (sourceTransform != null)
        {
            audio.audioSource.transform.position = sourceTransform.position;
        }
        return audio.id;
    }

    /// <summary>
    /// The sound of that id, or null once it has ended.
    /// </summary>
    public static Audio GetSoundAudio(int id)
    {
        Audio audio;
        Instance.sounds.TryGetValue(id, out audio);
        return audio;
    }

    /// <summary>
    /// Plays the music track in place of the last one. persist and the fades are the plugin's options:
    /// here the track starts at once and the last one stops at once.
    /// </summary>
    public static int PlayMusic(AudioClip clip, float volume, bool loop, bool persist, float fadeInSeconds, float fadeOutSeconds)
    {
        var manager = Instance;
        if (manager.music != null)
        {
            manager.Drop(manager.music);
        }
        manager.music = manager.Play(clip, volume, loop);
        return manager.music.id;
    }

    Audio Play(AudioClip clip, float volume, bool loop)
    {
        var source = new GameObject(clip != null ? clip.name : "Sound", typeof(AudioSource)).GetComponent<AudioSource>();
        source.transform.SetParent(transform);
        source.clip = clip;
        source.volume = volume;
        source.loop = loop;
        source.Play();
        var audio = new Audio(++lastId, source);
        sounds.Add(audio.id, audio);
        return audio;
    }

    void Drop(Audio audio)
    {
        if (audio.audioSource != null)
        {
            audio.audioSource.Stop();
            Destroy(audio.audioSource.gameObject);
        }
        audio.audioSource = null;
        sounds.Remove(audio.id);
    }

    void Update()
    {
        foreach (var audio in new List<Audio>(sounds.Values))
        {
            // Music has no source transform to follow.
            bool sourceGone = audio != music && audio.sourceTransform == null;
            if (audio.audioSource == null || sourceGone || !audio.audioSource.isPlaying && !audio.paused)
            {
                Drop(audio);
            }
            else if (audio != music)
            {
                audio.audioSource.transform.position = audio.sourceTransform.position;
            }
        }
    }
}
