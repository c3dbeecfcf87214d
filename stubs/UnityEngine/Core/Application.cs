// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum SystemLanguage { ChineseSimplified = 40, English = 10, Chinese = 6, Unknown = 43 }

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

        public static string dataPath { get { return System.AppContext.BaseDirectory; } }

        public static string streamingAssetsPath { get { return Path.Combine(System.AppContext.BaseDirectory, "StreamingAssets"); } }

        public static string temporaryCachePath { get { return Path.GetTempPath(); } }

        public static int targetFrameRate { get; set; } = -1;

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static bool isEditor { get { return false; } }

        public static bool isMobilePlatform { get { return true; } }

        public static bool isPlaying { get { return true; } }

        public static bool isFocused { get { return true; } }

        public static bool runInBackground { get; set; }

        public static string version { get { return "1.0"; } }

        public static string productName { get { return "Game"; } }

        public static string identifier { get { return "com.game.headless"; } }

        public static string companyName { get { return "Game"; } }

        public static string unityVersion { get { return "2019.4.0f1"; } }

        public static SystemLanguage systemLanguage { get { return SystemLanguage.ChineseSimplified; } }

        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static void Quit() { EngineHost.Quit(); }

        public static void Quit(int exitCode) { EngineHost.Quit(); }

        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

        internal static void Reset()
        {
            targetFrameRate = -1;
            runInBackground = false;
            Screen.width = 1080;
            Screen.height = 1920;
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    /// <summary>A portrait phone screen.</summary>
    public sealed class Screen
    {
        public static int width { get; set; } = 1080;

        public static int height { get; set; } = 1920;

        public static float dpi { get { return 440f; } }

        public static int sleepTimeout { get; set; } = -2;

        public static bool fullScreen { get; set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
