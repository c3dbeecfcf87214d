// Part of the stand-in engine for running the game's scripts headless (not Unity).
//
// View files (<path>.view.json) describe a prefab with only what a job needs beyond the blank placeholder.
// Format (also in /tmp/team/viewformat.md):
// {
//   "components": ["UI_EquipDetail", "Image", "+Button"],   type names; "+" = Unity's default control with parts
//   "tag": "Untagged", "layer": 5, "active": true,
//   "fields": { "UI_EquipDetail": { "count": 3, "icon": "@Icon", "list": ["@A", "@B"], "slots": {"length": 4},
//                                   "sprite": "UI/some_sprite" } },     "@path" = object of this view from the root
//   "children": [ { "name": "Icon", "components": ["Image"], "children": [...] }, ... ],
//   "listeners": [ { "object": "", "component": "UI_EquipDetail", "field": "btnSuit", "event": "onClick",
//                    "target": "", "targetComponent": "UI_EquipDetail", "method": "OnSuit" } ]
// }
// The root is named after the file and also gets the project MonoBehaviour of that name. Build order: objects and
// components, field values, the fill (null serialized Component/GameObject fields), then the listeners.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Builds a GameObject tree from a parsed view file and returns its root. Load registers the
    /// root with Resources under cacheKey before building it. BuildNode walks the JSON recursively
    /// and records each object with its node, so later passes visit objects in the same depth-first
    /// order. ViewContext.current follows that order, so array elements of Object types become new
    /// children named field_index under the object whose fields are being set. Invalid JSON logs an
    /// error and gives null. A missing type, path, component, event or method logs a warning and
    /// skips only that entry.
    /// </summary>
    internal static class ViewLoader
    {
        /// <summary>Resolves "@path" inside the view; other strings are resource paths.</summary>
        sealed class ViewContext : JsonValues.Context
        {
            internal GameObject root;
            internal GameObject current;

            internal override Object ResolveObject(string text, Type type)
            {
                if (string.IsNullOrEmpty(text)) return null;
                if (!text.StartsWith("@")) return Resources.Load(text, type);
                GameObject go = Find(root, text.Substring(1));
                if (go == null)
                {
                    Debug.LogWarning(source + ": no object at " + text);
                    return null;
                }
                Object found = Pick(go, type);
                if (found == null) Debug.LogWarning(source + ": " + text + " has no " + type.Name);
                return found;
            }

            internal override object MakeElement(Type elementType, string fieldName, int index)
            {
                if (!typeof(Object).IsAssignableFrom(elementType)) return base.MakeElement(elementType, fieldName, index);
                GameObject child = NewChild(current, fieldName + "_" + index);
                if (elementType == typeof(GameObject)) return child;
                if (typeof(Transform).IsAssignableFrom(elementType)) return child.transformComponent;
                if (!typeof(Component).IsAssignableFrom(elementType)) return null;
                Component part = Filler.Build(child, elementType);
                if (part != null && !SerializedFields.IsEngineType(part.GetType())) Filler.Fill(child, 1);
                return part;
            }
        }

        static Object Pick(GameObject go, Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object)) return go;
            if (typeof(Transform).IsAssignableFrom(type)) return go.transformComponent;
            if (typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        static GameObject Find(GameObject root, string path)
        {
            if (path.Length == 0) return root;
            Transform t = root.transformComponent.Find(path);
            return t == null ? null : t.gameObjectRef;
        }

        static GameObject NewChild(GameObject parent, string name)
        {
            GameObject child = new GameObject(name, true);
            child.isTemplate = false;
            child.transformComponent.parentTransform = parent.transformComponent;
            parent.transformComponent.children.Add(child.transformComponent);
            return child;
        }

        internal static Object Load(string path, string file, string cacheKey)
        {
            JsonDocument doc;
            try
            {
                doc = JsonDocument.Parse(File.ReadAllText(file), JsonValues.Options);
            }
            catch (JsonException e)
            {
                Debug.LogError("Resources: " + path + AssetLoader.ViewExtension + " is not valid JSON: " + e.Message);
                return null;
            }
            using (doc)
            {
                string source = path + AssetLoader.ViewExtension;
                GameObject root = new GameObject(AssetLoader.LastPart(path), true);
                Resources.Remember(cacheKey, root);
                Type own = TypeFinder.ProjectComponent(root.name);
                if (own != null) SceneGraph.AddComponent(root, own, false);

                List<KeyValuePair<GameObject, JsonElement>> nodes = new List<KeyValuePair<GameObject, JsonElement>>();
                BuildNode(root, doc.RootElement, nodes, source);

                ViewContext ctx = new ViewContext { root = root, source = source };
                foreach (KeyValuePair<GameObject, JsonElement> node in nodes)
                {
                    if (node.Value.TryGetProperty("fields", out JsonElement fields)) ApplyFields(node.Key, fields, ctx);
                }
                foreach (KeyValuePair<GameObject, JsonElement> node in nodes)
                {
                    if (HasProjectComponent(node.Key)) Filler.Fill(node.Key, 0);
                }
                if (doc.RootElement.TryGetProperty("listeners", out JsonElement listeners))
                {
                    foreach (JsonElement l in listeners.EnumerateArray()) AddListener(root, l, source);
                }
                return root;
            }
        }

        static void BuildNode(GameObject go, JsonElement node, List<KeyValuePair<GameObject, JsonElement>> nodes, string source)
        {
            nodes.Add(new KeyValuePair<GameObject, JsonElement>(go, node));
            if (node.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
            if (node.TryGetProperty("layer", out JsonElement layer)) go.layer = layer.GetInt32();
            if (node.TryGetProperty("active", out JsonElement active)) go.activeSelfFlag = active.GetBoolean();
            if (node.TryGetProperty("components", out JsonElement components))
            {
                foreach (JsonElement c in components.EnumerateArray())
                {
                    string name = c.GetString() ?? "";
                    bool withParts = name.StartsWith("+");
                    if (withParts) name = name.Substring(1);
                    Type type = TypeFinder.Find(name);
                    if (type == null || !typeof(Component).IsAssignableFrom(type))
                    {
                        Debug.LogWarning(source + ": unknown component type " + name);
                        continue;
                    }
                    if (typeof(Transform).IsAssignableFrom(type)) continue;
                    if (go.GetComponent(type) != null && type.IsDefined(typeof(DisallowMultipleComponent), true)) continue;
                    if (go.components.Exists(x => x.GetType() == type) && !SerializedFields.IsEngineType(type)) continue;
                    if (withParts) Filler.Build(go, type);
                    else SceneGraph.AddComponent(go, type, false);
                }
            }
            if (node.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement childNode in children.EnumerateArray())
                {
                    string name = childNode.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject";
                    BuildNode(NewChild(go, name), childNode, nodes, source);
                }
            }
        }

        static void ApplyFields(GameObject go, JsonElement fields, ViewContext ctx)
        {
            ctx.current = go;
            foreach (JsonProperty byComponent in fields.EnumerateObject())
            {
                Type type = TypeFinder.Find(byComponent.Name);
                Component c = type == null ? null : go.GetComponent(type);
                if (c == null)
                {
                    Debug.LogWarning(ctx.source + ": " + go.name + " has no component " + byComponent.Name + " for its fields");
                    continue;
                }
                JsonValues.Populate(c, byComponent.Value, ctx);
            }
        }

        static bool HasProjectComponent(GameObject go)
        {
            foreach (Component c in go.components)
            {
                if (!SerializedFields.IsEngineType(c.GetType())) return true;
            }
            return false;
        }

        static void AddListener(GameObject root, JsonElement l, string source)
        {
            string objectPath = Text(l, "object") ?? "";
            string componentName = Text(l, "component");
            string fieldName = Text(l, "field");
            string eventName = Text(l, "event") ?? "onClick";
            string targetPath = Text(l, "target") ?? "";
            string targetComponent = Text(l, "targetComponent") ?? componentName;
            string method = Text(l, "method");

            GameObject holder = Find(root, objectPath);
            if (holder == null) { Debug.LogWarning(source + ": listener: no object " + objectPath); return; }
            object owner;
            if (fieldName != null)
            {
                Component c = ComponentNamed(holder, componentName, source);
                if (c == null) return;
                owner = MemberValue(c, fieldName);
            }
            else owner = ComponentNamed(holder, componentName ?? "Button", source);
            if (owner == null || (owner is Object o && Object.IsNull(o)))
            {
                Debug.LogWarning(source + ": listener: nothing at " + componentName + "." + fieldName);
                return;
            }
            UnityEventBase unityEvent = MemberValue(owner, eventName) as UnityEventBase;
            if (unityEvent == null) { Debug.LogWarning(source + ": listener: " + owner.GetType().Name + " has no event " + eventName); return; }
            GameObject targetObject = Find(root, targetPath);
            Component target = targetObject == null ? null : ComponentNamed(targetObject, targetComponent, source);
            if (target == null || method == null) { Debug.LogWarning(source + ": listener: no target " + targetComponent + " or method"); return; }
            unityEvent.AddPersistentListener(target, method);
        }

        static string Text(JsonElement e, string name)
        {
            return e.TryGetProperty(name, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
        }

        static Component ComponentNamed(GameObject go, string typeName, string source)
        {
            Type type = TypeFinder.Find(typeName);
            Component c = type == null ? null : go.GetComponent(type);
            if (c == null) Debug.LogWarning(source + ": listener: " + go.name + " has no component " + typeName);
            return c;
        }

        static object MemberValue(object owner, string name)
        {
            const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(name, Any | BindingFlags.DeclaredOnly);
                if (p != null && p.GetIndexParameters().Length == 0) return p.GetValue(owner);
                FieldInfo f = t.GetField(name, Any | BindingFlags.DeclaredOnly);
                if (f != null) return f.GetValue(owner);
            }
            return null;
        }
    }
}
