/*
 * Plays Hurt4 when its 0.5-long sequence starts, while the character slides back by hitDistance
 * against its facing direction. The sequence end chooses IdleState, or Hit2DieStete if current
 * health has dropped to 0 or below.
 */
using UnityEngine;

public class CommonHit4State : CAnimaState
{
    public class HitSequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();
            totalTime = 0.5f;
            AddEvent(0f, PlayHit);
        }

        private void PlayHit(object data)
        {
            (data as CControler).CrossFade("Hurt4", 0);
        }
    }

    public Vector3 targetPos;

    public override Sequence GetSequence(object customData)
    {
        var hitSequence = new HitSequence();
        hitSequence.SetCustomData(customData);
        return hitSequence;
    }

    public override void onSequenceEnd(FSMCore fsm)
    {
        base.onSequenceEnd(fsm);
        var controler = fsm.customData as CControler;
        if (!controler.Status.isDead)
        {
            controler.SwitchState<IdleState>();
        }
        else
        {
            fsm.SwitchState<Hit2DieStete>();
        }
    }

    public override void Enter(FSMCore fsm)
    {
        base.Enter(fsm);
        var controler = fsm.customData as CControler;
        // The knockback point is worked out once on entry, so turning during the hit does not move
        // it.
        targetPos = controler.transform.position + -controler.CForward * controler.hitDistance;
    }

    public override void Stay(FSMCore fsm, float timeHeap)
    {
        base.Stay(fsm, timeHeap);
        var controler = fsm.customData as CControler;
        // Each frame moves a fraction 3 × frame time of the remaining gap, and Vector3.Lerp caps
        // that fraction at 1.
        controler.transform.position = Vector3.Lerp(controler.transform.position, targetPos, 3 * timeHeap);
    }
}
