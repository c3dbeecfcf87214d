/*
 * Doubles the SkillC12 pattern within the same 30 frames. A first laser burst of EffectUp,
 * EffectDown and Effect fires at frames 6, 8 and 10, and a second burst of EffectDown2, Effect2
 * and EffectUp2 fires at 16, 18 and 20. Five hits land at 8, 10, 12, 18 and 20, and the launch
 * comes at 22. The second-burst effects use 1.5 as their last number instead of 3. onSequenceEnd
 * sets the Idle motion and switches to IdleState.
 */
using System;
using UnityEngine;

public class SkillC13 : CAttackState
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
            // The launch at frame 22 leaves 8 frames before the end.
            totalTime = Utils.Frame2Second(30);
            AddEvent(Utils.Frame2Second(0), PlayAttack);
            AddEvent(Utils.Frame2Second(3), CharEffect);
            AddEvent(Utils.Frame2Second(6), EffectUp);
            AddEvent(Utils.Frame2Second(8), EffectDown);
            AddEvent(Utils.Frame2Second(10), Effect);
            // EffectUp2 is registered before EffectDown2 but at frame 20, after EffectDown2 at 16
            // and Effect2 at 18. By frame number, the second burst therefore runs down, main, then
            // up.
            AddEvent(Utils.Frame2Second(20), EffectUp2);
            AddEvent(Utils.Frame2Second(16), EffectDown2);
            AddEvent(Utils.Frame2Second(18), Effect2);
            // The hits at 8 and 10 match EffectDown and Effect, and those at 18 and 20 match
            // Effect2 and EffectUp2; the hit at 12 matches no effect.
            AddEvent(Utils.Frame2Second(8), OtherHit1);
            AddEvent(Utils.Frame2Second(10), OtherHit1);
            AddEvent(Utils.Frame2Second(12), OtherHit1);
            AddEvent(Utils.Frame2Second(18), OtherHit1);
            AddEvent(Utils.Frame2Second(20), OtherHit1);
            // The launch is the only event here passing true to DoDamageToOther; it comes two
            // frames after the last hit.
            AddEvent(Utils.Frame2Second(22), OtherFly);
        }

        void PlayAttack(System.Object data)
        {
            CControler self = (CControler)data;
            self.TriggerAnima("any2SkillC11", 0.5f);
            self.SelfEffect("MagicChargeBlue,0,0.5,0", true, 0.5f, true);
        }

        void Effect(System.Object data)
        {
            CControler self = (CControler)data;
            self.SelfEffect("effect_SkillC11,0,1.2,3", true, 1f, false);
            self.PlaySound("LASER1", "LASER2", "LASER3");
        }

        void EffectUp(System.Object data)
        {
            CControler self = (CControler)data;
            self.SelfEffect("effect_SkillC11up,0,1,3", true, 1f, false);
        }

        void EffectDown(System.Object data)
        {
            CControler self = (CControler)data;
            self.SelfEffect("effect_SkillC11down,0,1.4,3", true, 1f, false);
        }

        void Effect2(System.Object data)
        {
            CControler self = (CControler)data;
            // This uses the same effect name as Effect, with the last number halved from 3 to 1.5.
            self.SelfEffect("effect_SkillC11,0,1.2,1.5", true, 1f, false);
        }

        void EffectUp2(System.Object data)
        {
            CControler self = (CControler)data;
            // Its middle number, 0.6, is lower than EffectUp's 1, while EffectDown2's 1.8 is
            // higher than EffectDown's 1.4.
            self.SelfEffect("effect_SkillC11up,0,0.6,1.5", true, 1f, false);
        }

        void EffectDown2(System.Object data)
        {
            CControler self = (CControler)data;
            self.SelfEffect("effect_SkillC11down,0,1.8,1.5", true, 1f, false);
        }

        void CharEffect(System.Object data)
        {
            CControler self = (CControler)data;
        }

        void OtherHit1(System.Object data)
        {
            CControler self = (CControler)data;
            self.OtherHit("CommonHit1State", 0.5f);
            self.OtherEffect("CartoonyFightAction2,0,1,0");
            // The light hits play no sound; among the registered events, only Effect and OtherFly
            // do.
            self.DoDamageToOther(false);
        }

        void OtherHit2(System.Object data)
        {
            CControler self = (CControler)data;
            self.OtherHit("CommonHit2State", 0.5f);
            self.OtherEffect("CartoonyPunchLight,0,0.1,0");
            self.DoDamageToOther(true);
            self.PlaySound("PUNCH2");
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
            self.OtherFly("CommonFly2State", 5.0f, 0.3f, true);
            self.OtherEffect("CartoonyPunchHeavy,0,0.05,0");
            self.DoDamageToOther(true);
            self.PlaySound("PUNCH3");
        }
    }
}
