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

        public void Play() { time = 0f; }
    }
}
