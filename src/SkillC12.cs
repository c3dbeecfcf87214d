/*
 * Extends SkillC11 into a 30-frame timeline. It fires the same trigger name with 0.5, then three
 * laser self effects in turn: up at frame 6, down at 8 and main at 10. Two hits land at 8 and 10,
 * the same frames as the last two effects, and a launch follows at 12. The effects are registered
 * first and the hits after, so frames 8 and 10 each get two registrations. onSequenceEnd sets the
 * Idle motion and switches to IdleState.
 */
using System;
using UnityEngine;

public class SkillC12 : CAttackState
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

            // The last event is at frame 12, leaving 18 frames before the sequence ends.
            totalTime = Utils.Frame2Second(30);
            AddEvent(Utils.Frame2Second(0), PlayAttack);
            AddEvent(Utils.Frame2Second(3), CharEffect);
            AddEvent(Utils.Frame2Second(6), EffectUp);
            AddEvent(Utils.Frame2Second(8), EffectDown);
            AddEvent(Utils.Frame2Second(10), Effect);
            // These hits land on the same frames as EffectDown and Effect.
            AddEvent(Utils.Frame2Second(8), OtherHit1);
            AddEvent(Utils.Frame2Second(10), OtherHit1);
            // OtherFly at frame 12 is the only event here passing true to DoDamageToOther; it
            // comes two frames after the last hit.
            AddEvent(Utils.Frame2Second(12), OtherFly);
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

        /// <summary>
        /// EffectUp and EffectDown differ from Effect in their name suffix and middle number (1 and
        /// 1.4 against 1.2), and neither plays a sound.
        /// </summary>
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

        void CharEffect(System.Object data)
        {
            CControler self = (CControler)data;
        }

        void OtherHit1(System.Object data)
        {
            CControler self = (CControler)data;
            // This hit is lighter than SkillC11's: it passes 0.5 instead of 1.0, uses a different
            // effect and passes false for damage.
            self.OtherHit("CommonHit1State", 0.5f);
            self.OtherEffect("CartoonyFightAction2,0,1,0");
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
            // The launch uses the heavy punch effect and one fixed sound.
            self.OtherFly("CommonFly2State", 5.0f, 0.3f, true);
            self.OtherEffect("CartoonyPunchHeavy,0,0.05,0");
            self.DoDamageToOther(true);
            self.PlaySound("PUNCH3");
        }
    }
}
