// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An object in the scene (or a prefab template): name, tag, layer, active flag, components.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        /// <summary>True for prefab templates (Resources): never in the scene, no lifecycle calls.</summary>
        internal bool isTemplate;
        internal Transform transformComponent;
        string tagValue = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool template)
        {
            this.name = name;
            isTemplate = template;
            transformComponent = new RectTransform();
            transformComponent.gameObjectRef = this;
            components.Add(transformComponent);
            SceneGraph.Register(this);
        }

        public Transform transform { get { return transformComponent; } }

        public GameObject gameObject { get { return this; } }

        public string tag
        {
            get { return tagValue; }
            set { tagValue = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool CompareTag(string tag) { return tagValue == tag; }

        public int layer { get; set; }

        public bool activeSelf { get { return activeSelfFlag; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                Transform t = transformComponent;
                while (true)
                {
                    if (!t.gameObjectRef.activeSelfFlag) return false;
                    if (t.parentTransform == null) return !t.gameObjectRef.isTemplate;
                    t = t.parentTransform;
                }
            }
        }

        /// <summary>Active for a component search: the active chain, with prefab templates counted as active
        /// (as a prefab asset's own hierarchy is searched in Unity).</summary>
        internal bool ActiveForSearch
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = transformComponent; t != null; t = t.parentTransform)
                {
                    if (!t.gameObjectRef.activeSelfFlag) return false;
                }
                return true;
            }
        }

        /// <summary>Whether the object belongs to a prefab template (root or child of one).</summary>
        internal bool IsTemplate
        {
            get
            {
                Transform t = transformComponent;
                while (t.parentTransform != null) t = t.parentTransform;
                return t.gameObjectRef.isTemplate;
            }
        }

        public bool isStatic { get; set; }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            activeSelfFlag = value;
            SceneGraph.RefreshActivation(this);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType) { return SceneGraph.AddComponent(this, componentType, true); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!IsNull(c) && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T GetComponent<T>()
        {
            Component c = GetComponent(typeof(T));
            return c == null ? default(T) : (T)(object)c;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            CollectComponents(typeof(T), found);
            return found.ToArray();
        }

        internal void CollectComponents<T>(Type type, List<T> into)
        {
            foreach (Component c in components)
            {
                if (!IsNull(c) && type.IsInstanceOfType(c)) into.Add((T)(object)c);
            }
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            Component c = GetComponentInChildren(typeof(T), includeInactive);
            return c == null ? default(T) : (T)(object)c;
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !ActiveForSearch) return null;
            List<Component> found = new List<Component>();
            CollectInChildren(type, includeInactive, found, true);
            return found.Count > 0 ? found[0] : null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            if (!includeInactive && !ActiveForSearch) return found.ToArray();
            CollectInChildren(typeof(T), includeInactive, found, false);
            return found.ToArray();
        }

        /// <summary>Depth-first over this object and its descendants; inactive ones are skipped unless asked
        /// (prefab templates count as active for this search, as a prefab asset's own hierarchy does).</summary>
        internal void CollectInChildren<T>(Type type, bool includeInactive, List<T> into, bool firstOnly)
        {
            if (!includeInactive && !activeSelfFlag) return;
            CollectComponents(type, into);
            if (firstOnly && into.Count > 0) return;
            foreach (Transform child in transformComponent.children)
            {
                child.gameObjectRef.CollectInChildren(type, includeInactive, into, firstOnly);
                if (firstOnly && into.Count > 0) return;
            }
        }

        // ---- finding ----
        /// <summary>Finds an active object by name, or by path "a/b" ("/a/b" anchors at a root).</summary>
        public static GameObject Find(string name)
        {
            return SceneGraph.FindActive(name);
        }
    }
}
