/// <summary>
/// Base of the skill states (SkillA11 … SkillC43); it plays like any other animation state and
/// each skill switches back to IdleState itself when its sequence ends.
/// </summary>
public abstract class CAttackState : CAnimaState
{

}
