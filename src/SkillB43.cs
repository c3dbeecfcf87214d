/*
 * Chains two phases in one 101-frame timeline. Frames 0 to 59 run three animation triggers
 * (any2attack2, any2SkillB23, any2SkillB32), with lift hits at 9 and 26, a slash effect at 25, an
 * OtherHit3 lift at 38 and a freeze at 39. Motion resets to Idle at 33 and 59 in that phase.
 * Frames 60 to 100 repeat the SkillB42 timeline shifted by 60 frames: its events at 0, 5 to 20,
 * 28, 33, 38 and 40 appear here at 60, 65 to 80, 88, 93, 98 and 100. onSequenceEnd only switches
 * to IdleState.
 */
using System;
using UnityEngine;

public class SkillB43 : CAttackState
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
        fsm.SwitchState<IdleState>();
    }

    public class MySequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();
            // The last events at frame 100 fall one frame before the 101-frame end, just as
            // SkillB42's events at 40 fall within its 41 frames.
            totalTime = Utils.Frame2Second(101);
            AddEvent(Utils.Frame2Second(0), PlayAttack1);
            // This registers the class's own OtherFloat callback, not the CControler method. It
            // fires at 9 and again at 26, nine and eight frames after the triggers at 0 and 18.
            AddEvent(Utils.Frame2Second(9), OtherFloat);
            AddEvent(Utils.Frame2Second(18), PlayAttack2);
            AddEvent(Utils.Frame2Second(25), Effect23);
            AddEvent(Utils.Frame2Second(26), OtherFloat);
            // The Idle reset at 33 comes one frame before PlayAttack3 at 34; the reset at 59
            // precedes PlayAttack at 60 in the same way.
            AddEvent(Utils.Frame2Second(33), SetMotion);
            AddEvent(Utils.Frame2Second(34), PlayAttack3);
            // OtherHit3 lifts with 2.5 instead of OtherHit's 0.4, and Freeze at frame 39 follows
            // it by one frame.
            AddEvent(Utils.Frame2Second(38), OtherHit3);
            AddEvent(Utils.Frame2Second(39), Freeze);
            AddEvent(Utils.Frame2Second(59), SetMotion);
            
            // The second phase starts here; every event below is SkillB42's frame number plus 60.
            AddEvent(Utils.Frame2Second(60), PlayAttack);

            AddEvent(Utils.Frame2Second(65), OtherHit);
            AddEvent(Utils.Frame2Second(70), OtherHit);
            AddEvent(Utils.Frame2Second(75), OtherHit);
            AddEvent(Utils.Frame2Second(80), OtherHit);
            AddEvent(Utils.Frame2Second(88), OtherHit2);
            AddEvent(Utils.Frame2Second(93), OtherHit2);
            AddEvent(Utils.Frame2Second(98), OtherFly);

            // Effect at frame 88 coincides with the first OtherHit2, as it does at frame 28 in
            // SkillB42.
            AddEvent(Utils.Frame2Second(88), Effect);
            AddEvent(Utils.Frame2Second(100), Freeze);
            AddEvent(Utils.Frame2Second(100), SetMotion);
        }

        void PlayAttack(System.Object data)
        {
            CControler self = (CControler)data;
            self.TriggerAnima("any2SkillB41");
            self.SelfEffect("StormMissile,0,0,0", true, 1f, true);
        }
        /// <summary>
        /// This opening trigger adds no self effect, unlike PlayAttack in the second phase.
        /// </summary>
        void PlayAttack1(System.Object data)
        {
            CControler self = (CControler)data;
            self.TriggerAnima("any2attack2");
        }

        void PlayAttack2(System.Object data)
        {
            CControler self = (CControler)data;
            self.TriggerAnima("any2SkillB23");
        }
        /// <summary>
        /// The slash effect fires 7 frames after the any2SkillB23 trigger at 18 and one frame
        /// before the OtherFloat hit at 26.
        /// </summary>
        void Effect23(System.Object data)
        {
            CControler self = (CControler)data;
            self.SelfEffect("SwordSlashThickRedDown,0,1,0", true, 2f, true);
        }

        void PlayAttack3(System.Object data)
        {
            CControler self = (CControler)data;
            self.TriggerAnima("any2SkillB32");
        }

        void Effect(System.Object data)
        {
            CControler self = (CControler)data;
            self.SelfEffect("CartoonyBodySlam,0,0,0", true, 0.5f, false);
        }

        void OtherEffect(System.Object data)
        {
            CControler self = (CControler)data;
            self.OtherEffect("RocketMuzzleFire,0,0,0",false,2f);
        }

        void OtherHit(System.Object data)
        {
            CControler self = (CControler)data;
            self.OtherEffect("SoftFightAction,0,1,0");
            self.OtherFloat("0.4,0");
            self.PlaySound("KICK1", "KICK2", "KICK3", "KICK4");
            self.DoDamageToOther(false);
        }
        void OtherHit2(System.Object data)
        {
            CControler self = (CControler)data;
            self.OtherEffect("RocketMuzzleFire,0,0,0", false, 2f);
            self.OtherFloat("0.4,1");
            self.PlaySound("KICK1", "KICK2", "KICK3", "KICK4");
            self.DoDamageToOther(false);
            self.DoCameraShake();
        }
        void OtherHit3(System.Object data)
        {
            CControler self = (CControler)data;
            self.OtherEffect("SoftFightAction,0,1,0");
            self.OtherFloat("2.5,0");
            self.PlaySound("KICK1", "KICK2", "KICK3", "KICK4");
            self.DoDamageToOther(false);
        }

        void Freeze(System.Object data)
        {
            CControler self = (CControler)data;
            self.FreezeSelf(0.15f);
            self.FreezeOther(0.15f);
        }

        /// <summary>
        /// Unlike the other lifts here, this passes true as OtherFloat's second argument, together
        /// with "2.5,1.5".
        /// </summary>
        void OtherFloat(System.Object data)
        {
            CControler self = (CControler)data;
            self.OtherFloat("2.5,1.5", true);
            self.OtherEffect("SoftFightAction,0,1,0");
            self.PlaySound("PUNCH1", "PUNCH2", "PUNCH3", "PUNCH4", "PUNCH5", "PUNCH6", "PUNCH7");
            self.DoDamageToOther(false);
        }

        /// <summary>
        /// This launch ends the second phase and is the only callback here passing true to
        /// DoDamageToOther.
        /// </summary>
        void OtherFly(System.Object data)
        {
            CControler self = (CControler)data;
            self.OtherFly("CommonFly2State", 5.0f, 0.5f, true);
            self.OtherEffect("RocketMuzzleFire,0,0,0", false, 2f);
            self.PlaySound("PUNCH1", "PUNCH2", "PUNCH3", "PUNCH4", "PUNCH5", "PUNCH6", "PUNCH7");
            self.DoCameraShake();
            self.DoDamageToOther(true);
        }

        void SetMotion(System.Object data)
        {
            CControler self = (CControler)data;
            self.SetAnimateMotion("Idle");
        }
    }
}
