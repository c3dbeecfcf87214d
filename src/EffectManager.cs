/*
 * Shows prefab effects loaded by name from Resources and pools them per name. ShowEffect takes an
 * instance from ApplyEffect (the pool, or a new copy of a cached prefab), places it, and starts
 * its timer through InitEffect. When the timer runs out, EffectRecyle calls Recyle, which restores
 * the instance's transform, hides it and pushes it back onto the stack for its name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectManager : MonoSinglton<EffectManager>
{
    /// <summary>
    /// Caches each loaded prefab by name, including a null result for a missing prefab, so
    /// Resources.Load runs at most once per name.
    /// </summary>
    private Dictionary<string, GameObject> originalAssets = new Dictionary<string, GameObject>();
    /// <summary>
    /// Holds inactive instances per name; a stack hands back the most recently returned one first.
    /// </summary>
    private Dictionary<string, Stack<EffectRecyle>> effectObjectPool = new Dictionary<string, Stack<EffectRecyle>>();

    const string RESOURCES_PATH = "Prefabs/Effect/";

    public void ShowEffect(string effect_identity,Transform parent,Vector3 localPosition,float showTime = 1f, bool revert=false)
    {
        EffectRecyle effect = ApplyEffect(effect_identity);
        if(effect == null)
        {
            Debug.LogError("Can't Load Effect By Identity = " + effect_identity);
            return;
        }

        if (revert)
        {
            // Mirrors from the scale saved at creation rather than the current one, so reused
            // instances do not flip back and forth.
            effect.transform.localScale = new Vector3(effect.localScale.x, effect.localScale.y, -effect.localScale.z);
            if (parent != null)
            {
                localPosition = new Vector3(localPosition.x, localPosition.y, -localPosition.z);
            }
        }
        else
        {
            effect.transform.localScale = effect.localScale;
        }

        // With a parent, localPosition becomes a world-space offset added to the followed
        // transform's position each frame, not a child position.
        if (parent != null)
        {
            effect.SetfollowTrans(parent);
            effect.offset = localPosition;
        }
        else
        {
            // Without a parent, the instance is detached, so localPosition acts as the world
            // position.
            effect.transform.SetParent(null);
            effect.transform.localPosition = localPosition;
        }

        effect.InitEffect(effect_identity, showTime);
    }

    private EffectRecyle ApplyEffect(string effect_identity)
    {
        //有对象池
        if (effectObjectPool.ContainsKey(effect_identity) && effectObjectPool[effect_identity].Count > 0 )
        {
            // Pooled instances are inactive until InitEffect activates them.
            return effectObjectPool[effect_identity].Pop();
        }

        GameObject obj = null;
        if (originalAssets.ContainsKey(effect_identity))
        {
            obj = originalAssets[effect_identity];
        }
        else
        {
            obj =  Resources.Load<GameObject>(RESOURCES_PATH + effect_identity);
            // Adds the entry even when the load returns null, which makes later calls for a
            // missing name return null quickly.
            originalAssets.Add(effect_identity, obj);
        }

        if(obj!= null)
        {
            // The component is added to every new copy. Its Awake captures the prefab's own
            // rotation and scale, which ResetLocalParams and ShowEffect reuse.
            return GameObject.Instantiate(obj).AddComponent<EffectRecyle>();
        }

        return null;
    }

    /// <summary>
    /// Keys the pool by the name stored in InitEffect, so an effect must have been initialised
    /// before it is recycled.
    /// </summary>
    public void Recyle(EffectRecyle effect)
    {
        if (!effectObjectPool.ContainsKey(effect.effect_identity))
        {
            Stack<EffectRecyle> stack = new Stack<EffectRecyle>();
            effectObjectPool.Add(effect.effect_identity, stack);
        }

        effect.ResetLocalParams();
        // Parenting pooled instances under the manager keeps them out of the hierarchy of whatever
        // they followed.
        effect.transform.SetParent(this.transform);
        effect.gameObject.SetActive(false);
        effect.SetfollowTrans(null);
        effect.offset = Vector3.zero;
        effectObjectPool[effect.effect_identity].Push(effect);
    }
}
