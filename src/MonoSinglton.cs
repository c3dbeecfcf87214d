using UnityEngine;

/// <summary>
/// MonoBehaviour singleton. Instance returns the registered component, else the first one found
/// in the scene, else a new GameObject named after the type carrying a fresh component, so any
/// manager without serialized fields can be reached before anything placed it.
/// </summary>
public class MonoSinglton<T> : MonoBehaviour where T : MonoSinglton<T>
{
    private static T instance;

    public static T Instance
    {
        get
        {
            // A destroyed component compares equal to null, so a singleton destroyed with its
            // object is looked up or created again.
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    // AddComponent runs Awake, which may already register the component.
                    T component = go.AddComponent<T>();
                    if (instance == null)
                    {
                        instance = component;
                    }
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Registers this component as the instance when none is registered yet. Overrides that skip
    /// base.Awake (SchoolManager) are still found by the Instance getter.
    /// </summary>
    public virtual void Awake()
    {
        if (instance == null)
        {
            instance = (T)this;
        }
    }
}
