// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>Loads assets from EngineHost.ResourcesRoot (see AssetLoader for the file kinds).
    /// Loaded assets are cached per path and type, so repeated loads return the same object.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static void ClearCache() { cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            path = path.Replace('\\', '/').Trim('/');
            string key = path + "|" + systemTypeInstance.FullName;
            if (cache.TryGetValue(key, out Object cached) && !Object.IsNull(cached)) return cached;
            Object loaded = AssetLoader.Load(path, systemTypeInstance, key);
            if (loaded != null) cache[key] = loaded;
            else cache.Remove(key);
            return loaded;
        }

        /// <summary>Caches an asset before its fields are read, so references back to it resolve.</summary>
        internal static void Remember(string key, Object asset) { cache[key] = asset; }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> found = new List<T>();
            foreach (Object o in LoadAll(path, typeof(T))) found.Add((T)o);
            return found.ToArray();
        }

        /// <summary>Every asset file directly in the folder that loads as the type (sorted by file name).</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> found = new List<Object>();
            path = (path ?? "").Replace('\\', '/').Trim('/');
            string folder = Path.Combine(EngineHost.ResourcesRoot, path);
            if (!Directory.Exists(folder)) return found.ToArray();
            HashSet<string> seen = new HashSet<string>();
            List<string> files = new List<string>(Directory.GetFiles(folder));
            files.Sort(StringComparer.Ordinal);
            foreach (string file in files)
            {
                string asset = AssetLoader.AssetName(Path.GetFileName(file));
                if (asset == null || !AssetLoader.FileMayHold(file, systemTypeInstance) || !seen.Add(asset)) continue;
                string assetPath = path.Length == 0 ? asset : path + "/" + asset;
                Object o = Load(assetPath, systemTypeInstance);
                if (o != null && systemTypeInstance.IsInstanceOfType(o)) found.Add(o);
            }
            return found.ToArray();
        }
    }
}
