// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Instantiate: copies a GameObject tree with its components and serialized field values.
    /// References to objects inside the copied tree point at the copies; [Serializable] values are deep-copied.</summary>
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (parent is object && Object.IsNull(parent)) parent = null;
            if (original is GameObject go) return CloneTree(go, parent, worldPositionStays, out _);
            if (original is Component comp)
            {
                CloneTree(comp.gameObjectRef, parent, worldPositionStays, out Dictionary<Object, Object> map);
                return map[comp];
            }
            return CloneAsset(original);
        }

        static GameObject CloneTree(GameObject source, Transform parent, bool worldPositionStays, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = BuildObject(source, null, map, pairs);
            foreach (KeyValuePair<Component, Component> pair in pairs) CopyFields(pair.Key, pair.Value, map);

            clone.name = source.name + "(Clone)";
            Transform t = clone.transformComponent;
            Transform st = source.transformComponent;
            if (parent == null)
            {
                t.localPositionValue = st.position;
                t.localEulerValue = st.eulerAngles;
            }
            clone.isTemplate = false;
            if (parent != null)
            {
                t.parentTransform = parent;
                parent.children.Add(t);
                if (worldPositionStays)
                {
                    t.position = st.position;
                    t.eulerAngles = st.eulerAngles;
                }
            }
            else SceneGraph.roots.Add(clone);
            SceneGraph.ActivateNewTree(clone);
            return clone;
        }

        /// <summary>Makes the object and its children as a detached template (no lifecycle yet).</summary>
        static GameObject BuildObject(GameObject source, Transform parent, Dictionary<Object, Object> map,
            List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject clone = new GameObject(source.name, true);
            clone.activeSelfFlag = source.activeSelfFlag;
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.isStatic = source.isStatic;
            map[source] = clone;
            if (parent != null)
            {
                clone.isTemplate = false;
                clone.transformComponent.parentTransform = parent;
                parent.children.Add(clone.transformComponent);
            }
            foreach (Component c in source.components)
            {
                if (c.destroyed) continue;
                Component copy;
                if (c is Transform) copy = clone.transformComponent;
                else
                {
                    copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    SceneGraph.Attach(clone, copy);
                }
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in source.transformComponent.children)
            {
                if (!child.gameObjectRef.destroyed) BuildObject(child.gameObjectRef, clone.transformComponent, map, pairs);
            }
            return clone;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields.Fields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map, 0, SerializedFields.IsEngineType(f.DeclaringType)));
            }
        }

        /// <summary>The value a copy gets: remapped object references, new arrays/lists, deep-copied
        /// [Serializable] objects; other reference values (engine fields only) as they are.</summary>
        internal static object CopyValue(object value, Dictionary<Object, Object> map, int depth, bool engineField)
        {
            if (value == null) return null;
            if (value is Object o)
            {
                if (map != null && map.TryGetValue(o, out Object mapped)) return mapped;
                return o;
            }
            Type t = value.GetType();
            if (t.IsValueType || value is string) return value;
            if (depth > 10) return null;
            if (value is Array array && array.Rank == 1)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1, engineField), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) list.Add(CopyValue(item, map, depth + 1, engineField));
                return list;
            }
            if (SerializedFields.IsSerializableClass(t))
            {
                object copy = SerializedFields.NewInstance(t);
                foreach (FieldInfo f in SerializedFields.Fields(t))
                {
                    f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1, SerializedFields.IsEngineType(f.DeclaringType)));
                }
                return copy;
            }
            return value;
        }

        /// <summary>
        /// A cloned ScriptableObject gets no Awake or OnEnable in this stub, unlike Unity, which
        /// sends both to the new instance.
        /// </summary>
        static Object CloneAsset(Object original)
        {
            Object copy = (Object)SerializedFields.NewInstance(original.GetType());
            CopyFields(original, copy, null);
            if (original is TextAsset text) copy = new TextAsset(text.text);
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }
}
