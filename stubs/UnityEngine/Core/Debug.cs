// Part of the stand-in engine for running the game's scripts headless (not Unity).

namespace UnityEngine
{
    /// <summary>Writes to EngineHost.Log: messages as they are, warnings and errors with a prefix.</summary>
    public static class Debug
    {
        public static void Log(object message) { EngineHost.Write(Format(message)); }

        public static void LogWarning(object message) { EngineHost.Write("Warning: " + Format(message)); }

        public static void LogError(object message) { EngineHost.Write("Error: " + Format(message)); }

        static string Format(object message)
        {
            if (message == null) return "Null";
            if (message is Object o && Object.IsNull(o)) return "null";
            return message.ToString();
        }
    }
}
