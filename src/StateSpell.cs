/*
 * Registers 61 states on a character state machine in one call. It adds core and movement states,
 * hit and death reactions, float and fly sequences, three test attacks, skill families A, B and C
 * with four groups of three each, and block. The attack states in this document end by switching
 * to IdleState or TestAttackState2_2, both of which are added here.
 */
using UnityEngine;
using DG.Tweening;

public class StateSpell
{
    /// <summary>
    /// Takes the state machine to fill; each state is created fresh on each call, so no state
    /// instances are shared between machines.
    /// </summary>
    public static void SpellAllState(CFSM characterFSM)
    {
        characterFSM.AddState(new NullState());
        characterFSM.AddState(new IdleState());
        characterFSM.AddState(new MoveState());
        characterFSM.AddState(new ToghterMoveState());
        characterFSM.AddState(new RunSatte());
        characterFSM.AddState(new GetUpState());
        characterFSM.AddState(new DeadState());
        characterFSM.AddState(new Hit2DieStete());
        characterFSM.AddState(new QuickGetUpState());
        characterFSM.AddState(new CommonHit1State());
        characterFSM.AddState(new CommonHit2State());
        characterFSM.AddState(new CommonHit3State());
        characterFSM.AddState(new CommonHit4State());
        characterFSM.AddState(new FloatStartState());
        characterFSM.AddState(new FloatUpState());
        characterFSM.AddState(new FloatTopState());
        characterFSM.AddState(new FloatDownState());
        characterFSM.AddState(new FloatGroundState());
        characterFSM.AddState(new CommonFly1State());
        characterFSM.AddState(new CommonFly2State());
        characterFSM.AddState(new CommonFlyLandState());
        // These three form the test chains: TestAttackState1 returns to idle, while
        // TestAttackState2_1 hands over to TestAttackState2_2, which then returns to idle.
        characterFSM.AddState(new TestAttackState1());
        characterFSM.AddState(new TestAttackState2_1());
        characterFSM.AddState(new TestAttackState2_2());
        // Each skill family runs 1 to 4 by group, with three states per group.
        characterFSM.AddState(new SkillA11());
        characterFSM.AddState(new SkillA12());
        characterFSM.AddState(new SkillA13());
        characterFSM.AddState(new SkillA21());
        characterFSM.AddState(new SkillA22());
        characterFSM.AddState(new SkillA23());
        characterFSM.AddState(new SkillA31());
        characterFSM.AddState(new SkillA32());
        characterFSM.AddState(new SkillA33());
        characterFSM.AddState(new SkillA41());
        characterFSM.AddState(new SkillA42());
        characterFSM.AddState(new SkillA43());
        characterFSM.AddState(new SkillB11());
        characterFSM.AddState(new SkillB12());
        characterFSM.AddState(new SkillB13());
        characterFSM.AddState(new SkillB21());
        characterFSM.AddState(new SkillB22());
        characterFSM.AddState(new SkillB23());
        characterFSM.AddState(new SkillB31());
        characterFSM.AddState(new SkillB32());
        characterFSM.AddState(new SkillB33());
        characterFSM.AddState(new SkillB41());
        characterFSM.AddState(new SkillB42());
        characterFSM.AddState(new SkillB43());
        characterFSM.AddState(new SkillC11());
        characterFSM.AddState(new SkillC12());
        characterFSM.AddState(new SkillC13());
        characterFSM.AddState(new SkillC21());
        characterFSM.AddState(new SkillC22());
        characterFSM.AddState(new SkillC23());
        characterFSM.AddState(new SkillC31());
        characterFSM.AddState(new SkillC32());
        characterFSM.AddState(new SkillC33());
        characterFSM.AddState(new SkillC41());
        characterFSM.AddState(new SkillC42());
        characterFSM.AddState(new SkillC43());
        characterFSM.AddState(new BlockState());
    }
}
