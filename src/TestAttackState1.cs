/*
 * Defines an attack state whose one-second sequence first triggers the current skill's animation,
 * then puts a blood effect on the target and sends it into CommonFly1State. When the sequence
 * ends, the attacker deals damage and the machine switches to IdleState.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestAttackState1 : CAnimaState
{
    public override Sequence GetSequence(object customData)
    {
        Attack1Sequence sequence = new Attack1Sequence();
        sequence.SetCustomData(customData);
        return sequence;
    }

    public override void onSequenceEnd(FSMCore fsm)
    {
        // The machine's customData is cast to the controller; damage lands only here at the end,
        // not at the hit event.
        CControler control = (CControler)fsm.customData;
        control.DoDamageToOther();
        fsm.SwitchState<IdleState>();
    }

    public class Attack1Sequence:Sequence
    {
        public override void InitSequence ()
        {
            base.InitSequence ();
            totalTime = 1;
            AddEvent(Utils.Frame2Second(0,0.33f),PlayAttack);
            AddEvent(Utils.Frame2Second(2, 0.33f), OtherHit);
        }

        void Test(object data)
        {
            Debug.Log("state time at " + Time.realtimeSinceStartup);
        }

        void PlayAttack(object data)
        {
            CControler obj = (CControler)data;
            // Sets the animator trigger directly, where the other attack states call TriggerAnima.
            obj.animator.SetTrigger(obj.curSkill.animation);
        }

        void OtherHit(object data)
        {
            CControler obj = (CControler)data;
            obj.OtherEffect("BloodExplosionSpikyAnimated,0,0.1,0");
            obj.OtherFly("CommonFly1State", 4.5f, 1.5f);
        }
    }
}
