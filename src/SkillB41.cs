/*
 * Defines a single-animation attack. It fires one trigger plus a StormMissile self effect at frame
 * 0, then four identical kick hits every 5 frames from frame 5 to frame 20. A launch follows at
 * 28, a body-slam self effect at 29 and a shared freeze at 30. onSequenceEnd only switches to
 * IdleState; the Idle motion is set inside the timeline at frame 40, one frame before the 41-frame
 * total.
 */
using System;
using UnityEngine;

public class SkillB41 : CAttackState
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
            // The length of 41 frames is one more than the last event at frame 40.
            totalTime = Utils.Frame2Second(41);
            AddEvent(Utils.Frame2Second(0), PlayAttack);

            // Each of the four hits lifts the target with OtherFloat("0.4,0") and passes false to
            // DoDamageToOther.
            AddEvent(Utils.Frame2Second(5), OtherHit);
            AddEvent(Utils.Frame2Second(10), OtherHit);
            AddEvent(Utils.Frame2Second(15), OtherHit);
            AddEvent(Utils.Frame2Second(20), OtherHit);
            // OtherFly is the only event here that passes true to DoDamageToOther and the only one
            // that calls DoCameraShake.
            AddEvent(Utils.Frame2Second(28), OtherFly);

            // The body-slam effect and the freeze follow the launch at frames 29 and 30, one frame
            // apart.
            AddEvent(Utils.Frame2Second(29), Effect);
            AddEvent(Utils.Frame2Second(30), Freeze);
            AddEvent(Utils.Frame2Second(40), SetMotion);
        }

        void PlayAttack(System.Object data)
        {
            CControler self = (CControler)data;
            self.TriggerAnima("any2SkillB41");
            self.SelfEffect("StormMissile,0,0,0", true, 1f, true);
        }

        void Effect(System.Object data)
        {
            CControler self = (CControler)data;
            self.SelfEffect("CartoonyBodySlam,0,0,0", true, 0.5f, false);
        }

        void OtherHit(System.Object data)
        {
            CControler self = (CControler)data;
            self.OtherEffect("SoftFightAction,0,1,0");
            self.OtherFloat("0.4,0");
            self.PlaySound("KICK1", "KICK2", "KICK3", "KICK4");
            self.DoDamageToOther(false);
        }

        void Freeze(System.Object data)
        {
            CControler self = (CControler)data;
            self.FreezeSelf(0.15f);
            self.FreezeOther(0.15f);
        }

        void OtherFly(System.Object data)
        {
            CControler self = (CControler)data;
            self.OtherFly("CommonFly2State", 5.0f, 0.5f, true);
            self.OtherEffect("CartoonyPunchHeavy,0,1,0");
            // Seven punch sounds are offered here, against four kick sounds for the light hits.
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
