/// <summary>
/// The character state machine held by CControler. The first state added becomes the current
/// state at once, so a new character starts in it (NullState, see StateSpell).
/// </summary>
public class CFSM : FSMCore
{
    public override void AddState(FSMState state)
    {
        base.AddState(state);
        if (CurState == null)
        {
            SwitchState(state.GetType());
        }
    }
}
