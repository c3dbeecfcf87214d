/*
 * Builds a short 15-frame attack. At frame 0 it fires the trigger with a second argument of 0.8
 * and a charge effect, then a laser self effect with sound at 7 and a single hit at 8. Only four
 * callbacks are registered in InitSequence. No event sets the Idle motion, so onSequenceEnd sets
 * it before switching to IdleState.
 */
using System;
using UnityEngine;

public class SkillC11 : CAttackState
{

    public override Sequence GetSequence(object customData)
    {
        MySequence seq = new MySequence();
        seq.SetCustomData(customData);
        return seq;
    }

    public override void onSequenceEnd(FSMCore fsm)
    {
        CControler ctrl = (CControler)(fsm.customData);
        ctrl.SetAnimateMotion("Idle");
        fsm.SwitchState<IdleState>();
    }

    public class MySequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();

            // The total is 15 frames, so the hit at frame 8 leaves 7 frames before the end.
            totalTime = Utils.Frame2Second(15);
            AddEvent(Utils.Frame2Second(0), PlayAttack);
            AddEvent(Utils.Frame2Second(3), CharEffect);

            // The laser effect at frame 7 comes one frame before the damage at frame 8.
            AddEvent(Utils.Frame2Second(7), Effect);
            AddEvent(Utils.Frame2Second(8), OtherHit1);
        }

        void PlayAttack(System.Object data)
        {
            CControler self = (CControler)data;
            // This passes 0.8 as the trigger's second argument, while SkillC12 and SkillC13 pass
            // 0.5 for the same trigger name.
            self.TriggerAnima("any2SkillC11",0.8f);
            self.SelfEffect("MagicChargeBlue,0,0.5,0", true, 0.5f, true);
        }

        void Effect(System.Object data)
        {
            CControler self = (CControler)data;
            // One of three laser sounds is offered on each call.
            self.SelfEffect("effect_SkillC11,0,1.2,3", true, 1f, false);
            self.PlaySound("LASER1", "LASER2", "LASER3");
        }

        void CharEffect(System.Object data)
        {
            CControler self = (CControler)data;
        }

        void OtherHit1(System.Object data)
        {
            CControler self = (CControler)data;
            // This single hit passes true to DoDamageToOther and plays no sound.
            self.OtherHit("CommonHit1State", 1.0f);
            self.OtherEffect("CartoonyPunchLight,0,1,0");
            self.DoDamageToOther(true);
        }

        void OtherHit2(System.Object data)
        {
            CControler self = (CControler)data;
            self.OtherHit("CommonHit2State", 0.5f);
            self.OtherEffect("CartoonyPunchLight,0,0.1,0");
            self.DoDamageToOther(true);
        }

        void Freeze(System.Object data)
        {
            CControler self = (CControler)data;
            self.FreezeSelf(0.15f);
            self.FreezeOther(0.15f);
        }

        void Move(System.Object data)
        {
            CControler self = (CControler)data;
            self.MoveTo(self.transform.position + 1.5f * self.CForward, Utils.Frame2Second(11));
        }

        void OtherFly(System.Object data)
        {
            CControler self = (CControler)data;
            self.OtherFly("CommonFly2State", 5.0f, 0.3f,true);
            self.OtherEffect("CartoonyPunchHeavy,0,0.05,0");
            self.DoDamageToOther(true);
            self.PlaySound("PUNCH3");
        }
    }
}
