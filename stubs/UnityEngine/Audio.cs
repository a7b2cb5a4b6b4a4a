// Stand-in for Unity's AudioClip and AudioSource: nothing is heard, the playing state is kept as data.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        private bool playing;
        private bool paused;

        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        public bool isPlaying => playing;

        public void Play() { playing = true; paused = false; }
        public void Pause() { paused = playing; playing = false; }
        public void UnPause() { playing = playing || paused; paused = false; }
        public void Stop() { playing = false; paused = false; }
    }
}
