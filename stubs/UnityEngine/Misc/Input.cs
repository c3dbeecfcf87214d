// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// No real input device. The host may press keys with PressKey / ReleaseKey; GetKeyDown is true
    /// during the first frame that starts after the press (and GetKeyUp likewise after the release).
    /// </summary>
    public static class Input
    {
        private static readonly Dictionary<KeyCode, int> downFrame = new Dictionary<KeyCode, int>();
        private static readonly Dictionary<KeyCode, int> upFrame = new Dictionary<KeyCode, int>();
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        /// <summary>Host: forget all key state.</summary>
        public static void ResetKeys() { downFrame.Clear(); upFrame.Clear(); held.Clear(); mousePosition = Vector3.zero; }

        private static bool IsNextFrame(Dictionary<KeyCode, int> frames, KeyCode key)
            => frames.TryGetValue(key, out int f) && Time.frameCount == f + 1;

        public static bool GetKeyDown(KeyCode key) => IsNextFrame(downFrame, key);
    }
}
