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

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out string s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v)
                ? v : defaultValue;
        }

        public static void DeleteKey(string key)
        {
            // The file is written at once, whereas Unity writes preferences to disk only on Save
            // or at application quit.
            if (Values.Remove(key)) Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(EngineHost.SavePath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }
}
