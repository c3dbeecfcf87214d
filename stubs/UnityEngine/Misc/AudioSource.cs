// Part of the stand-in engine for running the game's scripts headless (not Unity).
namespace UnityEngine
{
    /// <summary>Plain state; no sound.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float volume = 1f;
        public float time;

        /// <summary>Stand-in helper: how many times Play/PlayOneShot was called.</summary>
        public int PlayCount { get; private set; }

        public void Play() { time = 0f; PlayCount++; }
    }
}
