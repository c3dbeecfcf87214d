// Part of the stand-in engine for running the game's scripts headless (not Unity).
//
// Files under EngineHost.ResourcesRoot, by requested type (full format: /tmp/team/viewformat.md):
//   ScriptableObject  <path>.json: {"$type": "ClassName" (optional), "field": value, ...}; missing -> null
//   TextAsset         <path>.csv, .txt, .json, .bytes or .xml; missing -> null
//   GameObject        <path>.view.json (see ViewLoader.cs) else a blank placeholder prefab: named after the last
//                     path part, with the project MonoBehaviour of that name if one exists, then EngineHost.Fill
//   a Component type  that component of the GameObject above
//   other Objects     (Sprite, AudioClip, Material, Font, RuntimeAnimatorController, Texture...) a blank instance
//                     named after the last path part
//   Object            (untyped Load) by the files present: .view.json GameObject, .json with "$type", text file,
//                     else a GameObject placeholder
// Field values in .json assets: numbers, strings, bools, enums by name or number, Vector2/3 and Color as
// {"x":..}/{"r":..} or arrays, arrays/lists (or {"length": n}), nested [Serializable] objects; a field of a
// UnityEngine.Object type holds a resource path that is loaded in turn with the field's type.
using System;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    internal static class AssetLoader
    {
        static readonly string[] TextExtensions = { ".csv", ".txt", ".json", ".bytes", ".xml" };

        internal const string ViewExtension = ".view.json";

        /// <summary>Resolves object references in asset files: a resource path loaded with the field's type.</summary>
        internal sealed class AssetContext : JsonValues.Context
        {
            internal override Object ResolveObject(string text, Type type)
            {
                if (string.IsNullOrEmpty(text)) return null;
                return Resources.Load(text, type);
            }
        }

        internal static string LastPart(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash < 0 ? path : path.Substring(slash + 1);
        }

        internal static Object Load(string path, Type type, string cacheKey)
        {
            string full = Path.Combine(EngineHost.ResourcesRoot, path);
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return LoadScriptable(path, full + ".json", type, cacheKey);
            if (type == typeof(TextAsset)) return LoadText(path, full);
            if (type == typeof(GameObject)) return LoadPrefab(path, full, cacheKey);
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = (GameObject)Resources.Load(path, typeof(GameObject));
                return prefab == null ? null : prefab.GetComponent(type);
            }
            if (type == typeof(Object))
            {
                if (File.Exists(full + ViewExtension)) return Resources.Load(path, typeof(GameObject));
                if (File.Exists(full + ".json"))
                {
                    Type declared = DeclaredType(full + ".json");
                    if (declared != null && typeof(ScriptableObject).IsAssignableFrom(declared)) return Resources.Load(path, declared);
                }
                foreach (string ext in TextExtensions)
                {
                    if (File.Exists(full + ext)) return Resources.Load(path, typeof(TextAsset));
                }
                return Resources.Load(path, typeof(GameObject));
            }
            if (type.IsAbstract) return null;
            Object blank = (Object)SerializedFields.NewInstance(type);
            blank.name = LastPart(path);
            return blank;
        }

        static Type DeclaredType(string file)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), JsonValues.Options))
                {
                    if (doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty("$type", out JsonElement t))
                    {
                        return TypeFinder.Find(t.GetString());
                    }
                }
            }
            catch (JsonException) { }
            return null;
        }

        static Object LoadScriptable(string path, string file, Type requested, string cacheKey)
        {
            if (!File.Exists(file)) return null;
            JsonDocument doc;
            try
            {
                doc = JsonDocument.Parse(File.ReadAllText(file), JsonValues.Options);
            }
            catch (JsonException e)
            {
                Debug.LogError("Resources: " + path + ".json is not valid JSON: " + e.Message);
                return null;
            }
            using (doc)
            {
                JsonElement root = doc.RootElement;
                Type type = requested;
                if (root.ValueKind == JsonValueKind.Object && root.TryGetProperty("$type", out JsonElement declared))
                {
                    type = TypeFinder.Find(declared.GetString());
                    if (type == null)
                    {
                        Debug.LogError("Resources: " + path + ".json: unknown $type " + declared.GetString());
                        return null;
                    }
                    if (!requested.IsAssignableFrom(type)) return null;
                }
                if (type.IsAbstract || type.IsGenericTypeDefinition)
                {
                    Debug.LogError("Resources: " + path + ".json: " + type.Name + " is abstract; give a \"$type\"");
                    return null;
                }
                ScriptableObject so = (ScriptableObject)SerializedFields.NewInstance(type);
                so.name = LastPart(path);
                Resources.Remember(cacheKey, so);
                JsonValues.Populate(so, root, new AssetContext { source = path + ".json" });
                JsonValues.InitDefaults(so, 0);
                Messages.SendAsset(so, "Awake");
                Messages.SendAsset(so, "OnEnable");
                return so;
            }
        }

        static Object LoadText(string path, string full)
        {
            foreach (string ext in TextExtensions)
            {
                string file = full + ext;
                if (ext == ".json" && File.Exists(full + ViewExtension) && !File.Exists(file)) continue;
                if (!File.Exists(file)) continue;
                TextAsset asset = new TextAsset(File.ReadAllBytes(file));
                asset.name = LastPart(path);
                return asset;
            }
            return null;
        }

        static Object LoadPrefab(string path, string full, string cacheKey)
        {
            if (File.Exists(full + ViewExtension)) return ViewLoader.Load(path, full + ViewExtension, cacheKey);
            GameObject go = new GameObject(LastPart(path), true);
            Resources.Remember(cacheKey, go);
            Type own = TypeFinder.ProjectComponent(go.name);
            if (own != null) SceneGraph.AddComponent(go, own, false);
            Filler.Fill(go, 0);
            return go;
        }

        /// <summary>The asset name of a file in a Resources folder (file name without ".view.json" or extension).</summary>
        internal static string AssetName(string fileName)
        {
            if (fileName.EndsWith(ViewExtension, StringComparison.OrdinalIgnoreCase))
            {
                return fileName.Substring(0, fileName.Length - ViewExtension.Length);
            }
            if (fileName.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) return null;
            return Path.GetFileNameWithoutExtension(fileName);
        }

        /// <summary>Whether a file can hold an asset of the type (LoadAll).</summary>
        internal static bool FileMayHold(string file, Type type)
        {
            bool view = file.EndsWith(ViewExtension, StringComparison.OrdinalIgnoreCase);
            string ext = Path.GetExtension(file).ToLowerInvariant();
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return ext == ".json" && !view;
            if (type == typeof(TextAsset)) return !view && Array.IndexOf(TextExtensions, ext) >= 0;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return view;
            return true;
        }
    }
}
