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
        public float pitch = 1f;
        public float time;
        public float spatialBlend;
        public int priority = 128;

        private bool playing;

        public bool isPlaying => playing;

        /// <summary>Stand-in helper: the clip given to the last PlayOneShot.</summary>
        public AudioClip LastOneShot { get; private set; }
        /// <summary>Stand-in helper: how many times Play/PlayOneShot was called.</summary>
        public int PlayCount { get; private set; }

        public void Play() { playing = true; time = 0f; PlayCount++; }
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); }
        public void PlayOneShot(AudioClip clip) { LastOneShot = clip; PlayCount++; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { LastOneShot = clip; PlayCount++; }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        public void UnPause() { playing = true; }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
