/// <summary>
/// Root of all states. ToString is not overridden: CControler compares the class name it returns
/// with literal state names such as "IdleState".
/// </summary>
public abstract class FSMState
{
    public virtual void Enter(FSMCore fsm)
    {

    }

    /// <summary>
    /// Called every tick while this is the current state; timeHeap is the elapsed time of the tick.
    /// </summary>
    public virtual void Stay(FSMCore fsm, float timeHeap)
    {

    }

    public virtual void Exit(FSMCore fsm)
    {

    }
}
