// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Key/value store in a JSON file (playerprefs.json) under EngineHost.SavePath, written on every change.</summary>
    public class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(EngineHost.SavePath, "playerprefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                string path = FilePath;
                if (values == null || loadedFrom != path)
                {
                    values = new Dictionary<string, string>();
                    loadedFrom = path;
                    if (File.Exists(path))
                    {
                        try
                        {
                            values = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                                ?? new Dictionary<string, string>();
                        }
                        catch (JsonException e)
                        {
                            Debug.LogError("PlayerPrefs file unreadable: " + e.Message);
                        }
                    }
                }
                return values;
            }
        }

        internal static void Reset() { values = null; loadedFrom = null; }

        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out string s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v)
                ? v : defaultValue;
        }

        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static float GetFloat(string key, float defaultValue)
        {
            return Values.TryGetValue(key, out string s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float v)
                ? v : defaultValue;
        }

        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out string s) ? s : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(EngineHost.SavePath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }
    }
}
