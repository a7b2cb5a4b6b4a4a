// Stand-in for the sound-manager plugin's Audio: one playing sound of SoundManager.
using UnityEngine;

public class Audio
{
    public readonly int id;
    /// <summary>
    /// Null once the sound has ended.
    /// </summary>
    public AudioSource audioSource;
    public bool paused;
    internal Transform sourceTransform;

    public Audio(int id, AudioSource audioSource)
    {
        this.id = id;
        this.audioSource = audioSource;
    }

    public void Pause()
    {
        audioSource.Pause();
        paused = true;
    }

    public void Resume()
    {
        audioSource.UnPause();
        paused = false;
    }
}
