// Part of the stand-in engine for running the game's scripts headless (not Unity).

namespace UnityEngine
{
    /// <summary>Something attached to a GameObject. Lifecycle messages are found by reflection (see Messages).</summary>
    public class Component : Object
    {
        internal GameObject gameObjectRef;
        /// <summary>Awake was called (or the component was built inside a template and is waiting for it).</summary>
        internal bool awoken;
        internal bool started;
        /// <summary>OnEnable was the last of OnEnable/OnDisable sent.</summary>
        internal bool enabledSent;

        public GameObject gameObject { get { return gameObjectRef; } }

        public Transform transform { get { return gameObjectRef == null ? null : gameObjectRef.transformComponent; } }

        public override string name
        {
            get { return gameObjectRef == null ? base.name : gameObjectRef.name; }
            set { if (gameObjectRef == null) base.name = value; else gameObjectRef.name = value; }
        }

        public string tag
        {
            get { return gameObjectRef.tag; }
            set { gameObjectRef.tag = value; }
        }

        public bool CompareTag(string tag) { return gameObjectRef.CompareTag(tag); }

        public T GetComponent<T>() { return gameObjectRef.GetComponent<T>(); }

        public T[] GetComponents<T>() { return gameObjectRef.GetComponents<T>(); }

        public T GetComponentInChildren<T>() { return gameObjectRef.GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive) { return gameObjectRef.GetComponentInChildren<T>(includeInactive); }

        public T[] GetComponentsInChildren<T>() { return gameObjectRef.GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectRef.GetComponentsInChildren<T>(includeInactive); }

        /// <summary>Enabled as far as lifecycle goes: always for plain components, the flag for Behaviours.</summary>
        internal virtual bool IsEnabledFlag { get { return true; } }
    }

    /// <summary>A component that can be enabled or disabled.</summary>
    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                SceneGraph.EnabledChanged(this);
            }
        }

        internal override bool IsEnabledFlag { get { return enabledFlag; } }
    }
}
