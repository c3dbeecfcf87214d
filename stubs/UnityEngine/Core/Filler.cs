// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The blank-placeholder fill: each null serialized field of a Component or GameObject type gets a
    /// child named after the field (Component types built by DefaultParts with Unity's default parts).</summary>
    internal static class Filler
    {
        const int MaxDepth = 3;

        internal static void Fill(GameObject go, int depth)
        {
            if (Object.IsNull(go) || depth > MaxDepth) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed || c is Transform) continue;
                if (SerializedFields.IsEngineType(c.GetType())) continue;
                JsonValues.InitDefaults(c, 0);
                foreach (FieldInfo f in SerializedFields.Fields(c.GetType()))
                {
                    Type ft = f.FieldType;
                    bool isGameObject = ft == typeof(GameObject);
                    bool isComponent = typeof(Component).IsAssignableFrom(ft);
                    if (!isGameObject && !isComponent) continue;
                    if (!Object.IsNull(f.GetValue(c) as Object)) continue;
                    if (!isGameObject && !CanBuild(ft)) continue;
                    GameObject child = NewChild(go, f.Name);
                    if (isGameObject) { f.SetValue(c, child); continue; }
                    Component part = typeof(Transform).IsAssignableFrom(ft) ? child.transformComponent : Build(child, ft);
                    if (part == null || !ft.IsInstanceOfType(part))
                    {
                        SceneGraph.DestroyNow(child);
                        continue;
                    }
                    f.SetValue(c, part);
                    if (part != null && !SerializedFields.IsEngineType(ft)) Fill(child, depth + 1);
                }
            }
        }

        static bool CanBuild(Type t)
        {
            if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return false;
            if (t.IsGenericTypeDefinition || t.ContainsGenericParameters) return false;
            if (SerializedFields.IsEngineType(t)) return true;
            return !t.IsAbstract && !IsSingleton(t);
        }

        /// <summary>A project type with a static member of its own type (an Instance): a scene singleton, which a
        /// blank part must not duplicate (a prefab cannot reference it, so the field stays null as in Unity).</summary>
        static bool IsSingleton(Type t)
        {
            const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
            for (Type b = t; b != null && b != typeof(MonoBehaviour); b = b.BaseType)
            {
                foreach (PropertyInfo p in b.GetProperties(Statics | BindingFlags.DeclaredOnly))
                {
                    if (p.PropertyType == t) return true;
                }
                foreach (FieldInfo f in b.GetFields(Statics | BindingFlags.DeclaredOnly))
                {
                    if (f.FieldType == t) return true;
                }
            }
            return false;
        }

        static GameObject NewChild(GameObject parent, string name)
        {
            bool template = parent.IsTemplate || !parent.activeInHierarchy;
            GameObject child = new GameObject(name, true);
            child.isTemplate = false;
            child.transformComponent.parentTransform = parent.transformComponent;
            parent.transformComponent.children.Add(child.transformComponent);
            if (!template) SceneGraph.RefreshActivation(child);
            return child;
        }

        /// <summary>Adds a component of the type with the parts Unity's default control of that kind has.</summary>
        internal static Component Build(GameObject go, Type type)
        {
            return UI.DefaultParts.Build(go, type);
        }
    }
}
