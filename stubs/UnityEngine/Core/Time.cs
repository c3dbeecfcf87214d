// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System;

namespace UnityEngine
{
    /// <summary>The frame clock. The host advances frames of 1/60 s: scaled time follows timeScale,
    /// unscaled time and realtimeSinceStartup do not (they are simulated, not the wall clock).</summary>
    public class Time
    {
        internal const double FrameSeconds = 1.0 / 60.0;

        internal static double timeValue;
        internal static double unscaledTimeValue;
        static float timeScaleValue = 1f;

        public static float deltaTime { get; private set; } = (float)FrameSeconds;

        public static float unscaledDeltaTime { get; private set; } = (float)FrameSeconds;

        public static float realtimeSinceStartup { get { return (float)unscaledTimeValue; } }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return timeScaleValue; }
            set
            {
                if (value < 0f || float.IsNaN(value)) throw new ArgumentException("Time.timeScale can't be negative");
                timeScaleValue = value;
            }
        }

        internal static void BeginFrame()
        {
            frameCount++;
            unscaledDeltaTime = (float)FrameSeconds;
            deltaTime = (float)(FrameSeconds * timeScaleValue);
            timeValue += FrameSeconds * timeScaleValue;
            unscaledTimeValue += FrameSeconds;
        }

        internal static void Reset()
        {
            timeValue = 0;
            unscaledTimeValue = 0;
            timeScaleValue = 1f;
            frameCount = 0;
            deltaTime = (float)FrameSeconds;
            unscaledDeltaTime = (float)FrameSeconds;
            fixedDeltaTime = 0.02f;
        }
    }
}
