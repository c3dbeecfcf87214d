/*
 * Defines a three-part combo attack whose whole timeline is built in MySequence.InitSequence.
 * GetSequence creates a new MySequence for each call and hands it customData. onSequenceEnd casts
 * fsm.customData to CControler, sets the Idle motion and switches the machine to IdleState. In the
 * timeline, animation triggers fire at frames 0, 23 and 49, and each later one is preceded by an
 * Idle reset one frame earlier. Hits run from frame 4 to frame 77 and end in one heavy launch.
 * Every callback casts its argument to CControler, so that argument must be one or the cast throws
 * InvalidCastException.
 */
using System;
using UnityEngine;

public class SkillB33 : CAttackState
{

    /// <summary>
    /// Each call returns a new MySequence carrying customData, so no sequence object is shared
    /// between uses of the state.
    /// </summary>
    public override Sequence GetSequence(object customData)
    {
        MySequence seq = new MySequence();
        seq.SetCustomData(customData);
        return seq;
    }

    public override void onSequenceEnd(FSMCore fsm)
    {
        // This cast throws InvalidCastException if the FSM's customData is not a CControler.
        CControler ctrl = (CControler)(fsm.customData);
        ctrl.SetAnimateMotion("Idle");
        fsm.SwitchState<IdleState>();
    }

    public class MySequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();

            // The total is 82 frames, and the last event (OtherFly2 at frame 77) leaves 5 frames
            // before the sequence ends.
            totalTime = Utils.Frame2Second(82);
            AddEvent(Utils.Frame2Second(0), PlayAttack);
            // SetMotion resets to Idle at frame 22, one frame before PlayAttack2 at 23; frames 48
            // and 49 repeat the same pair for PlayAttack3.
            AddEvent(Utils.Frame2Second(22), SetMotion);
            AddEvent(Utils.Frame2Second(23), PlayAttack2);
            AddEvent(Utils.Frame2Second(48), SetMotion);
            AddEvent(Utils.Frame2Second(49), PlayAttack3);

            AddEvent(Utils.Frame2Second(1), CharEffect);

            // Light hits alternate every 4 frames, at 4, 8, 12, 16 and 20, giving three
            // CommonHit1State hits and two CommonHit2State hits.
            AddEvent(Utils.Frame2Second(4), OtherHit1);
            AddEvent(Utils.Frame2Second(8), OtherHit2);
            AddEvent(Utils.Frame2Second(12), OtherHit1);
            AddEvent(Utils.Frame2Second(16), OtherHit2);
            AddEvent(Utils.Frame2Second(20), OtherHit1);
            // OtherFly at frame 30 is the only lift that passes true as OtherFloat's second
            // argument; the three OtherFly1 lifts at 58, 64 and 70 pass no second argument.
            AddEvent(Utils.Frame2Second(30), OtherFly);
            AddEvent(Utils.Frame2Second(58), OtherFly1);
            AddEvent(Utils.Frame2Second(64), OtherFly1);
            AddEvent(Utils.Frame2Second(70), OtherFly1);
            AddEvent(Utils.Frame2Second(77), OtherFly2);

            // Freeze comes one frame after the OtherFly lift and passes the same 0.25 to both
            // FreezeSelf and FreezeOther.
            AddEvent(Utils.Frame2Second(31), Freeze);
        }

        void PlayAttack(System.Object data)
        {
            CControler self = (CControler)data;
            self.TriggerAnima("any2attack8");
        }

        void PlayAttack2(System.Object data)
        {
            CControler self = (CControler)data;
            self.TriggerAnima("any2SkillB32");
        }
        void PlayAttack3(System.Object data)
        {
            CControler self = (CControler)data;
            self.TriggerAnima("any2SkillB33");
        }

        void CharEffect(System.Object data)
        {
            CControler self = (CControler)data;
        }

        void OtherHit1(System.Object data)
        {
            CControler self = (CControler)data;

            self.OtherHit("CommonHit1State", 1.5f);
            self.DoDamageToOther(false);
            self.OtherEffect("CartoonyPunchLight,0,1,0");
            self.PlaySound("PUNCH1", "PUNCH2", "PUNCH3", "PUNCH4", "PUNCH5", "PUNCH6");
        }

        void OtherHit2(System.Object data)
        {
            CControler self = (CControler)data;

            self.OtherHit("CommonHit2State", 1.5f);
            self.DoDamageToOther(false);
            self.OtherEffect("CartoonyPunchLight,0,1,0");
            self.PlaySound("PUNCH1", "PUNCH2", "PUNCH3", "PUNCH4", "PUNCH5", "PUNCH6");
        }

        void Freeze(System.Object data)
        {
            CControler self = (CControler)data;
            self.FreezeSelf(0.25f);
            self.FreezeOther(0.25f);
        }

        void SetMotion(System.Object data)
        {
            CControler self = (CControler)data;
            self.SetAnimateMotion("Idle");
        }

        void OtherFly1(System.Object data)
        {
            CControler self = (CControler)data;
            self.OtherFloat("0.5,1");
            self.PlaySound("KICK4");
            self.OtherEffect("CartoonyPunchLight,0,1,0");
            self.DoDamageToOther(false);
        }
        void OtherFly(System.Object data)
        {
            CControler self = (CControler)data;
            self.OtherFloat("2,1",true);
            self.PlaySound("KICK4");
            self.OtherEffect("CartoonyPunchLight,0,1,0");
            self.DoDamageToOther(false);
        }

        void OtherFly2(System.Object data)
        {
            CControler self = (CControler)data;
            // This final hit is the only one here that shakes the camera, uses CartoonyPunchHeavy
            // and passes true to DoDamageToOther.
            self.OtherFly("CommonFly2State", 7.0f, 0.4f, true);
            self.PlaySound("KICK4");
            self.OtherEffect("CartoonyPunchHeavy,0,1,0");
            self.DoCameraShake();
            self.DoDamageToOther(true);
        }
    }
}
