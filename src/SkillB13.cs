/*
 * Defines an 18-frame, three-hit combo state on the attack2 animation. Hits land at frames 4, 9
 * and 13, and each is followed one frame later by a 0.2 freeze of both fighters. Two attacker
 * effects spawn at frame 9 alongside the second hit. Only the third hit, OtherHit2, passes true to
 * DoDamageToOther, and onSequenceEnd sets Idle and returns the FSM to IdleState.
 */
using DG.Tweening;

public class SkillB13 : CAttackState
{
    public override Sequence GetSequence(object customData)
    {
        MySequence seq = new MySequence();
        seq.SetCustomData(customData);
        return seq;
    }

    public override void onSequenceEnd(FSMCore fsm)
    {
        CControler controler = (CControler)fsm.customData;
        controler.SetAnimateMotion("Idle");
        fsm.SwitchState<IdleState>();
    }

    public class MySequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();

            totalTime = Utils.Frame2Second(18);

            AddEvent(Utils.Frame2Second(0), PlayAnima);
            // Each hit is paired with a freeze on the next frame: 4 then 5, 9 then 10, 13 then 14.
            // Four frames remain after the last freeze before frame 18.
            AddEvent(Utils.Frame2Second(4), OtherHit);
            AddEvent(Utils.Frame2Second(5), Freeze);
            AddEvent(Utils.Frame2Second(9), OtherHit);
            AddEvent(Utils.Frame2Second(10), Freeze);
            AddEvent(Utils.Frame2Second(13), OtherHit2);
            AddEvent(Utils.Frame2Second(14), Freeze);
            // Registered last but scheduled at frame 9, the same frame as the second hit.
            AddEvent(Utils.Frame2Second(9), Effect);
        }

        void PlayAnima(object data)
        {
            CControler controler = (CControler)data;
            controler.TriggerAnima("any2attack2");
        }

        /// <summary>
        /// Used for the first two hits: a small "1,0.5" lift, the false damage flag and three sound
        /// names.
        /// </summary>
        void OtherHit(object data)
        {
            CControler controler = (CControler)data;
            controler.DoCameraShake();
            controler.DoDamageToOther(false);
            controler.OtherFloat("1,0.5", true);
            controler.OtherEffect("SoftFightAction,0,1,0", true, 1f);
            controler.PlaySound("PUNCH1", "PUNCH2", "PUNCH3");
        }

        /// <summary>
        /// Matches OtherHit except that it passes true to DoDamageToOther, which marks the last of
        /// the three hits.
        /// </summary>
        void OtherHit2(object data)
        {
            CControler controler = (CControler)data;
            controler.DoCameraShake();
            controler.DoDamageToOther(true);
            controler.OtherFloat("1,0.5", true);
            controler.OtherEffect("SoftFightAction,0,1,0", true, 1f);
            controler.PlaySound("PUNCH1", "PUNCH2", "PUNCH3");
        }

        void Effect(object data)
        {
            CControler controler = (CControler)data;
            controler.SelfEffect("CartoonyBodySlam,0,0,0", false, 2);
            controler.SelfEffect("MagicSoftMuzzleFire,0,0,0", false, 2);
        }

        void Freeze(object data)
        {
            CControler controler = (CControler)data;
            controler.FreezeSelf(0.2f);
            controler.FreezeOther(0.2f);
        }

        void Move(object data)
        {
            CControler controler = (CControler)data;
            controler.RunForward(0.4f);
        }
    }
}
