/*
 * Extends the SkillB41 pattern with two extra hits that shake the camera. The opening trigger,
 * StormMissile effect and four kick hits from frame 5 to 20 are the same. OtherHit2 then fires at
 * 28 and 33 and the launch at 38. Effect shares frame 28 with the first OtherHit2, and Freeze and
 * SetMotion share frame 40, one frame before the 41-frame end. onSequenceEnd only switches to
 * IdleState.
 */
using System;
using UnityEngine;

public class SkillB42 : CAttackState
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
            totalTime = Utils.Frame2Second(41);
            AddEvent(Utils.Frame2Second(0), PlayAttack);

            AddEvent(Utils.Frame2Second(5), OtherHit);
            AddEvent(Utils.Frame2Second(10), OtherHit);
            AddEvent(Utils.Frame2Second(15), OtherHit);
            AddEvent(Utils.Frame2Second(20), OtherHit);

            // OtherHit2 differs from OtherHit by using the RocketMuzzleFire effect, a 0.4,1 float
            // and a camera shake.
            AddEvent(Utils.Frame2Second(28), OtherHit2);
            AddEvent(Utils.Frame2Second(33), OtherHit2);
            AddEvent(Utils.Frame2Second(38), OtherFly);

            // Effect is registered after the hits but at frame 28, the same time as the first
            // OtherHit2.
            AddEvent(Utils.Frame2Second(28), Effect);
            // The 0.15 freeze and the Idle reset both fall on frame 40, two frames after the
            // launch at 38.
            AddEvent(Utils.Frame2Second(40), Freeze);
            AddEvent(Utils.Frame2Second(40), SetMotion);
        }

        void PlayAttack(System.Object data)
        {
            CControler self = (CControler)data;
            // This uses the same trigger name, any2SkillB41, as SkillB41.
            self.TriggerAnima("any2SkillB41");
            self.SelfEffect("StormMissile,0,0,0", true, 1f, true);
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
            // The effect call passes false and 2f, unlike the single-argument OtherEffect calls in
            // OtherHit.
            self.OtherEffect("RocketMuzzleFire,0,0,0", false, 2f);
            self.OtherFloat("0.4,1");
            self.PlaySound("KICK1", "KICK2", "KICK3", "KICK4");
            self.DoDamageToOther(false);
            self.DoCameraShake();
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
            // This launch uses RocketMuzzleFire instead of SkillB41's heavy punch effect, and it
            // is the only callback here passing true to DoDamageToOther.
            self.OtherFly("CommonFly2State", 5.0f, 0.5f, true);
            self.OtherEffect("RocketMuzzleFire,0,0,0",false,2f);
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
