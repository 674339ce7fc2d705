// Stands in for Unity's AudioClip and AudioSource: the source keeps its play state only; no sound is made.
namespace UnityEngine
{
    // Sound files don't ship; a clip's length comes from its asset JSON if there is one, else it is 0.
    public sealed class AudioClip : Object
    {
        public float length;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;

        bool paused;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; paused = false; }

        public void Stop() { isPlaying = false; paused = false; }

        public void Pause() { paused = paused || isPlaying; isPlaying = false; }

        public void UnPause() { isPlaying = isPlaying || paused; paused = false; }
    }
}
