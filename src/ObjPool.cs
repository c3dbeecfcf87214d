using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GameObject pool keyed by prefab name under Prefabs/UI (for example "EquipItem"). Pushed
/// objects are hidden and parked under the pool, so GetComponentsInChildren on their old parent
/// no longer sees them.
/// </summary>
public class ObjPool : MonoSinglton<ObjPool>
{
    const string RESOURCES_PATH = "Prefabs/UI/";

    private Dictionary<string, Stack<GameObject>> pool = new Dictionary<string, Stack<GameObject>>();

    /// <summary>
    /// Returns a pooled object re-activated, or a new clone of the prefab when the pool is empty.
    /// The caller parents it. Returns null when the prefab cannot be loaded.
    /// </summary>
    public GameObject Pop(string key)
    {
        Stack<GameObject> stack;
        if (pool.TryGetValue(key, out stack))
        {
            while (stack.Count > 0)
            {
                GameObject go = stack.Pop();
                // Skips objects destroyed while parked, e.g. with the pool's own object.
                if (go != null)
                {
                    go.SetActive(true);
                    return go;
                }
            }
        }

        GameObject prefab = Resources.Load<GameObject>(RESOURCES_PATH + key);
        if (prefab == null)
        {
            Debug.LogError("Can't Load Pool Object By Key = " + key);
            return null;
        }
        return Instantiate(prefab);
    }

    public void Push(string key, GameObject go)
    {
        if (go == null)
        {
            return;
        }
        Stack<GameObject> stack;
        if (!pool.TryGetValue(key, out stack))
        {
            stack = new Stack<GameObject>();
            pool.Add(key, stack);
        }
        if (stack.Contains(go))
        {
            return;
        }
        go.SetActive(false);
        go.transform.SetParent(transform, false);
        stack.Push(go);
    }
}
