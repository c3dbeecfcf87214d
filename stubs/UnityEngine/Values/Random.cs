// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System;

namespace UnityEngine
{
    /// <summary>Unity-style random numbers: Range(int,int) excludes max, Range(float,float) includes it.</summary>
    public static class Random
    {
        private static System.Random generator = new System.Random();

        /// <summary>Re-seeds the generator (deterministic sequences for tests).</summary>
        public static void InitState(int seed) { generator = new System.Random(seed); }

        public static float value => (float)(generator.Next(0, 16777217) / 16777216.0);

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive) return (int)(minInclusive + (long)(generator.NextDouble() * ((long)maxExclusive - minInclusive)));
            if (minInclusive == maxExclusive) return minInclusive;
            // Unity: with min > max the result lies in (max, min].
            return (int)(maxExclusive + 1 + (long)(generator.NextDouble() * ((long)minInclusive - maxExclusive)));
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = generator.NextDouble() * Math.PI * 2.0;
                double radius = Math.Sqrt(generator.NextDouble());
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }
    }
}
