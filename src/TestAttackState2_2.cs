/*
 * Second step of the chain started by TestAttackState2_1. Its sequence triggers the skill
 * animation, then shakes the camera and floats the target, and later launches the target into
 * CommonFly1State. At the end it deals damage and returns to IdleState.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestAttackState2_2 : CAnimaState
{
    public override Sequence GetSequence(object customData)
    {
        AttackSequence sequence = new AttackSequence();
        sequence.SetCustomData(customData);
        return sequence;
    }

    public override void onSequenceEnd(FSMCore fsm)
    {
        CControler control = (CControler)fsm.customData;
        control.DoDamageToOther();
        fsm.SwitchState<IdleState>();
    }

    public class AttackSequence:Sequence
    {
        public override void InitSequence ()
        {
            base.InitSequence ();
            // The length uses the same frame conversion as the event times, rather than a fixed
            // value in seconds like the other attack states.
            totalTime = Utils.Frame2Second(18,0.33f);
            AddEvent(Utils.Frame2Second(0,0.33f),PlayAttack);
            AddEvent(Utils.Frame2Second(3, 0.33f), OtherHit);
            AddEvent(Utils.Frame2Second(15, 0.33f), Freeze);
        }

        void PlayAttack(object data)
        {
            CControler obj = (CControler)data;
            obj.TriggerAnima(obj.curSkill.animation);
        }

        void OtherHit(object data)
        {
            CControler obj = (CControler)data;
            obj.DoCameraShake();
            // The float parameters are passed as one comma-separated string.
            obj.OtherFloat("5,2");
        }

        void Freeze(object data)
        {
            CControler obj = (CControler)data;
            // The launch comes after the float event, in the same sequence.
            obj.OtherFly("CommonFly1State", 5, 0.5f);
        }
    }
}
