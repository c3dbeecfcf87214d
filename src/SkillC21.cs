/*
 * Builds a 22-frame attack with one hit. At frame 0 it fires the trigger and a charge self effect.
 * A body-slam self effect with camera shake and a bomb sound follows at 15, a rocket effect on the
 * target at 16, and the damaging lift at 17. onSequenceEnd sets the Idle motion and switches to
 * IdleState.
 */
using System;
using UnityEngine;

public class SkillC21 : CAttackState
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
            // The hit at frame 17 is the last event, 5 frames before the 22-frame end.
            totalTime = Utils.Frame2Second(22);
            AddEvent(Utils.Frame2Second(0), PlayAttack);
            AddEvent(Utils.Frame2Second(6), CharEffect);

            // Three consecutive frames, 15, 16 and 17, give the self effect, then the target
            // effect, then the damage.
            AddEvent(Utils.Frame2Second(15), Effect);
            AddEvent(Utils.Frame2Second(16), OtherEffect);
            AddEvent(Utils.Frame2Second(17), OtherHit1);
        }

        void PlayAttack(System.Object data)
        {
            CControler self = (CControler)data;
            self.TriggerAnima("any2SkillC21");
            // Compared with SkillC11's charge, this uses a middle number of 1 instead of 0.5,
            // passes 1 instead of 0.5 as the third argument, and passes false instead of true as
            // the last.
            self.SelfEffect("MagicChargeBlue,0,1,0", true, 1f, false);
        }

        void Effect(System.Object data)
        {
            CControler self = (CControler)data;
            // Among the skills here, this is the only SelfEffect call passing false as its second
            // argument. Its DoCameraShake is the only camera shake in this move.
            self.SelfEffect("CartoonyBodySlam,0,0,0", false, 2.0f, false);
            self.DoCameraShake();
            self.PlaySound("BOMB1");
        }

        void OtherEffect(System.Object data)
        {
            CControler self = (CControler)data;
            // This target effect passes false and 2.0, the same form as the RocketMuzzleFire calls
            // in SkillB42, but with a different effect name.
            self.OtherEffect("RocketMuzzleBlue,0,0,0", false, 2.0f);
        }

        void CharEffect(System.Object data)
        {
            CControler self = (CControler)data;
        }

        /// <summary>
        /// The move's only damage; it lifts by 2 with no hit effect or sound, and passes true to
        /// DoDamageToOther.
        /// </summary>
        void OtherHit1(System.Object data)
        {
            CControler self = (CControler)data;
            self.OtherFloat("2,0");
            self.DoDamageToOther(true);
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
