/*
 * First step of a two-step attack: a 0.3-second sequence triggers the skill animation, then
 * applies a blood effect and CommonHit1State to the target. At the end it deals damage and
 * switches to TestAttackState2_2.
 */
using UnityEngine;

public class TestAttackState2_1 : CAnimaState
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
        // Damage is dealt once here and once more when the second step ends, so the chain hits
        // twice.
        fsm.SwitchState<TestAttackState2_2>();
    }

    public class AttackSequence:Sequence
    {
        public override void InitSequence ()
        {
            base.InitSequence ();
            totalTime = 0.3f;
            AddEvent(Utils.Frame2Second(0,0.33f),PlayAttack);
            AddEvent(Utils.Frame2Second(3, 0.33f), OtherHit);
        }

        void PlayAttack(object data)
        {
            CControler obj = (CControler)data;
            obj.TriggerAnima(obj.curSkill.animation);
        }

        void OtherHit(object data)
        {
            CControler obj = (CControler)data;
            obj.OtherEffect("BloodExplosionSpikyAnimated,0,0.1,0");
            // Unlike the final step, this puts the target into a hit reaction rather than
            // launching it.
            obj.OtherHit("CommonHit1State");
        }
    }
}
