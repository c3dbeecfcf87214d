/*
 * Defines the block state of the character state machine. Entering or leaving clears the
 * controller's blockingSucceedFlag, and a 0.2-second sequence cross-fades to the Blocking
 * animation at its start. When the sequence ends, the character returns to IdleState, or goes to
 * DeadState if its status reports death.
 */
using UnityEngine;

public class BlockState : CAnimaState
{
    public override Sequence GetSequence(object customData)
    {
        var seq = new DefenseSequence();
        seq.SetCustomData(customData);
        return seq;
    }
    public override void onSequenceEnd(FSMCore fsm)
    {
        base.onSequenceEnd(fsm);
        var c = (CControler)fsm.customData;
        if (!c.Status.isDead)
        {
            fsm.SwitchState<IdleState>();
        }
        else
        {
            c.SwitchState<DeadState>();
        }
    }

    public override void Enter(FSMCore fsm)
    {
        base.Enter(fsm);
        var c = (CControler)fsm.customData;
        // Cleared on both Enter and Exit, so a success flag set during one block never carries
        // into the next one.
        c.blockingSucceedFlag = false;
    }

    public override void Exit(FSMCore fsm)
    {
        base.Exit(fsm);
        var c = (CControler)fsm.customData;
        c.blockingSucceedFlag = false;
    }
    public class DefenseSequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();
            totalTime = 0.2f;
            AddEvent(0, DoBlocking);
        }

        private void DoBlocking(object data)
        {
            CControler c = (CControler)data;
            c.CrossFade("Blocking", 0, 1);
        }
    }
}
