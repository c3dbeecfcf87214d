// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System;

namespace UnityEngine
{
    /// <summary>Writes to EngineHost.Log: messages as they are, warnings and errors with a prefix.</summary>
    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { EngineHost.Write(Format(message)); }

        public static void Log(object message, Object context) { Log(message); }

        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }

        public static void LogWarning(object message) { EngineHost.Write("Warning: " + Format(message)); }

        public static void LogWarning(object message, Object context) { LogWarning(message); }

        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }

        public static void LogError(object message) { EngineHost.Write("Error: " + Format(message)); }

        public static void LogError(object message, Object context) { LogError(message); }

        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }

        public static void LogException(Exception exception) { EngineHost.ReportException(exception); }

        public static void LogException(Exception exception, Object context) { LogException(exception); }

        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }

        public static void Assert(bool condition, object message) { if (!condition) LogError("Assertion failed: " + Format(message)); }

        public static void DrawLine(Vector3 start, Vector3 end) { }

        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        public static void DrawRay(Vector3 start, Vector3 dir) { }

        public static void Break() { }

        static string Format(object message)
        {
            if (message == null) return "Null";
            if (message is Object o && Object.IsNull(o)) return "null";
            return message.ToString();
        }
    }
}
