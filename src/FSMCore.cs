using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// State machine of one character. States are registered once, one instance per state class, and
/// switched to by their type; the current state is ticked with the frame time.
/// </summary>
public class FSMCore
{
    /// <summary>
    /// The owner handed to every state and sequence event (a CControler for characters).
    /// </summary>
    public object customData;

    Dictionary<Type, FSMState> states = new Dictionary<Type, FSMState>();

    public FSMState CurState { get; private set; }

    public void SetCustomData(object data)
    {
        customData = data;
    }

    /// <summary>
    /// Registering a second instance of the same state class replaces the first.
    /// </summary>
    public virtual void AddState(FSMState state)
    {
        states[state.GetType()] = state;
    }

    public void SwitchState<T>() where T : FSMState
    {
        SwitchState(typeof(T));
    }

    /// <summary>
    /// Exits the current state and enters the registered state of the given type. Switching to the
    /// current state restarts it. An unknown or unregistered type is logged and the current state
    /// is kept.
    /// </summary>
    public void SwitchState(Type stateType)
    {
        FSMState next;
        if (stateType == null || !states.TryGetValue(stateType, out next))
        {
            Debug.LogError("FSM has no state " + (stateType == null ? "null" : stateType.Name));
            return;
        }
        if (CurState != null)
        {
            CurState.Exit(this);
        }
        CurState = next;
        next.Enter(this);
    }

    public void TickTime(float deltaTime)
    {
        if (CurState != null)
        {
            CurState.Stay(this, deltaTime);
        }
    }
}
