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
        public static int touchCount => 0;
        public static bool anyKey => held.Count > 0;
        public static bool anyKeyDown { get { foreach (KeyCode k in held) if (GetKeyDown(k)) return true; return false; } }
        public static bool multiTouchEnabled { get; set; } = true;

        /// <summary>Host: press a key; the next frame sees GetKeyDown(key).</summary>
        public static void PressKey(KeyCode key) { held.Add(key); downFrame[key] = Time.frameCount; }

        /// <summary>Host: release a key; the next frame sees GetKeyUp(key).</summary>
        public static void ReleaseKey(KeyCode key) { held.Remove(key); upFrame[key] = Time.frameCount; }

        /// <summary>Host: forget all key state.</summary>
        public static void ResetKeys() { downFrame.Clear(); upFrame.Clear(); held.Clear(); mousePosition = Vector3.zero; }

        private static bool IsNextFrame(Dictionary<KeyCode, int> frames, KeyCode key)
            => frames.TryGetValue(key, out int f) && Time.frameCount == f + 1;

        public static bool GetKeyDown(KeyCode key) => IsNextFrame(downFrame, key);
        public static bool GetKeyUp(KeyCode key) => IsNextFrame(upFrame, key);
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static float GetAxis(string axisName) => 0f;
        public static float GetAxisRaw(string axisName) => 0f;
        public static bool GetButtonDown(string buttonName) => false;
        public static bool GetButton(string buttonName) => false;
    }
}
