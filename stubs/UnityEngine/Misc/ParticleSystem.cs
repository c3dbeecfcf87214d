// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System;

namespace UnityEngine
{
    /// <summary>Plain state: Play/Stop/Pause switch flags; no particles.</summary>
    public sealed class ParticleSystem : Component
    {
        private bool playing;

        public bool isPlaying => playing;
        public float time { get; set; }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            playing = true; time = 0f;
            if (withChildren) foreach (ParticleSystem child in ChildSystems()) { child.playing = true; child.time = 0f; }
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        /// <summary>
        /// The stopBehavior argument is ignored and playing turns false at once; in Unity,
        /// StopEmitting stops new particles but lets live ones finish.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            playing = false;
            if (withChildren) foreach (ParticleSystem child in ChildSystems()) { child.playing = false; }
        }

        private ParticleSystem[] ChildSystems()
        {
            ParticleSystem[] all = GetComponentsInChildren<ParticleSystem>(true);
            return Array.FindAll(all, p => p != this);
        }
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmitting = 1,
    }
}
