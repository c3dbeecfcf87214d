// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System;

namespace UnityEngine
{
    /// <summary>Plain state: Play/Stop/Pause switch flags; no particles.</summary>
    public sealed class ParticleSystem : Component
    {
        private bool playing;
        private bool paused;
        private MainModuleData mainData = new MainModuleData();

        public bool isPlaying => playing;
        public bool isPaused => paused;
        public bool isStopped => !playing && !paused;
        public bool isEmitting => playing;
        public int particleCount => 0;
        public float time { get; set; }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        /// <summary>Stand-in helper: how many times Play was called.</summary>
        public int PlayCount { get; private set; }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            playing = true; paused = false; time = 0f; PlayCount++;
            if (withChildren) foreach (ParticleSystem child in ChildSystems()) { child.playing = true; child.paused = false; child.time = 0f; child.PlayCount++; }
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            playing = false; paused = false;
            if (withChildren) foreach (ParticleSystem child in ChildSystems()) { child.playing = false; child.paused = false; }
        }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren)
        {
            if (playing) { playing = false; paused = true; }
            if (withChildren) foreach (ParticleSystem child in ChildSystems()) if (child.playing) { child.playing = false; child.paused = true; }
        }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Simulate(float t) { time += t; }
        public void Emit(int count) { }
        public bool IsAlive() => playing;
        public bool IsAlive(bool withChildren) => playing;

        private ParticleSystem[] ChildSystems()
        {
            ParticleSystem[] all = GetComponentsInChildren<ParticleSystem>(true);
            return Array.FindAll(all, p => p != this);
        }

        [Serializable]
        private class MainModuleData
        {
            public float duration = 5f;
            public bool loop = true;
            public bool playOnAwake = true;
            public float simulationSpeed = 1f;
            public Color startColor = Color.white;
            public float startSize = 1f;
            public float startLifetime = 5f;
            public float startSpeed = 5f;
            public float startDelay;
            public int maxParticles = 1000;
            public bool useUnscaledTime;
            public bool emissionEnabled = true;
            public float rateOverTime = 10f;
        }

        public struct MainModule
        {
            private readonly ParticleSystem owner;
            internal MainModule(ParticleSystem owner) { this.owner = owner; }
            private MainModuleData D => owner.mainData;
            public float duration { get => D.duration; set => D.duration = value; }
            public bool loop { get => D.loop; set => D.loop = value; }
            public bool playOnAwake { get => D.playOnAwake; set => D.playOnAwake = value; }
            public float simulationSpeed { get => D.simulationSpeed; set => D.simulationSpeed = value; }
            public MinMaxGradient startColor { get => D.startColor; set => D.startColor = value.color; }
            public MinMaxCurve startSize { get => D.startSize; set => D.startSize = value.constant; }
            public MinMaxCurve startLifetime { get => D.startLifetime; set => D.startLifetime = value.constant; }
            public MinMaxCurve startSpeed { get => D.startSpeed; set => D.startSpeed = value.constant; }
            public MinMaxCurve startDelay { get => D.startDelay; set => D.startDelay = value.constant; }
            public int maxParticles { get => D.maxParticles; set => D.maxParticles = value; }
            public bool useUnscaledTime { get => D.useUnscaledTime; set => D.useUnscaledTime = value; }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem owner;
            internal EmissionModule(ParticleSystem owner) { this.owner = owner; }
            public bool enabled { get => owner.mainData.emissionEnabled; set => owner.mainData.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => owner.mainData.rateOverTime; set => owner.mainData.rateOverTime = value.constant; }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public float constant;
            public float constantMin;
            public float constantMax;
            public MinMaxCurve(float constant) { this.constant = constant; constantMin = constant; constantMax = constant; }
            public MinMaxCurve(float min, float max) { constant = max; constantMin = min; constantMax = max; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public Color color;
            public Color colorMin;
            public Color colorMax;
            public MinMaxGradient(Color color) { this.color = color; colorMin = color; colorMax = color; }
            public MinMaxGradient(Color min, Color max) { color = max; colorMin = min; colorMax = max; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1,
    }
}
