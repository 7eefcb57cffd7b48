// Stand-in for Unity's audio (UnityEngine): AudioSource and AudioClip keep the values set on them; nothing is heard.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal AudioClip() { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        bool paused;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        // A clip has no length here: a source plays until it is stopped or paused.
        public bool isPlaying { get; private set; }

        public void Play() { paused = false; isPlaying = clip != null && isActiveAndEnabled; }
        public void Stop() { paused = false; isPlaying = false; }
        public void Pause() { if (isPlaying) { isPlaying = false; paused = true; } }
        public void UnPause() { if (paused) { paused = false; isPlaying = true; } }
    }
}
