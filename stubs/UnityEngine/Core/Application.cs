// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System.IO;

namespace UnityEngine
{
    /// <summary>Application state for a headless Android-like player.</summary>
    public class Application
    {
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(EngineHost.SavePath);
                return EngineHost.SavePath;
            }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        internal static void Reset()
        {
            targetFrameRate = -1;
            runInBackground = false;
            Screen.width = 1080;
            Screen.height = 1920;
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    /// <summary>A portrait phone screen.</summary>
    public sealed class Screen
    {
        public static int width { get; set; } = 1080;

        public static int height { get; set; } = 1920;

        public static int sleepTimeout { get; set; } = -2;
    }

    public static class SleepTimeout
    {
        public const int SystemSetting = -2;
    }
}
