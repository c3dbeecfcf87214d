/*
 * Defines a 28-frame punch-rush attack state on the attack8 animation. Four light hits land four
 * frames apart, alternating CommonHit1State and CommonHit2State. A launching hit follows at frame
 * 20, and a 0.25 freeze of both fighters at frame 21. onSequenceEnd sets Idle and returns the FSM
 * to IdleState.
 */
using DG.Tweening;

public class SkillB31 : CAttackState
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

            totalTime = Utils.Frame2Second(28);

            AddEvent(Utils.Frame2Second(0), PlayAttack);
            AddEvent(Utils.Frame2Second(1), CharEffect);
            // Hits at 4, 8, 12 and 16 alternate Hit1 and Hit2, and the launch at 20 keeps the same
            // four-frame spacing.
            AddEvent(Utils.Frame2Second(4), OtherHit1);
            AddEvent(Utils.Frame2Second(8), OtherHit2);
            AddEvent(Utils.Frame2Second(12), OtherHit1);
            AddEvent(Utils.Frame2Second(16), OtherHit2);
            // The freeze follows the launch by one frame, leaving seven frames before frame 28.
            AddEvent(Utils.Frame2Second(20), OtherFly);
            AddEvent(Utils.Frame2Second(21), Freeze);
        }
        void PlayAttack(object data)
        {
            CControler controler = (CControler)data;
            controler.TriggerAnima("any2attack8");
        }
        void CharEffect(object data)
        {
            CControler controler = (CControler)data;
        }
        /// <summary>
        /// Light hit that passes 1.5 to OtherHit (SkillA43 passes 1), uses the false damage flag
        /// and a light punch effect, and has no freeze of its own.
        /// </summary>
        void OtherHit1(object data)
        {
            CControler controler = (CControler)data;
            controler.OtherHit("CommonHit1State", 1.5f);
            controler.DoDamageToOther(false);
            controler.OtherEffect("CartoonyPunchLight,0,1,0", true, 1);
            controler.PlaySound("PUNCH1", "PUNCH2", "PUNCH3", "PUNCH4", "PUNCH5", "PUNCH6");

        }
        void OtherHit2(object data)
        {
            CControler controler = (CControler)data;
            controler.OtherHit("CommonHit2State", 1.5f);
            controler.DoDamageToOther(false);
            controler.OtherEffect("CartoonyPunchLight,0,1,0", true, 1);
            controler.PlaySound("PUNCH1", "PUNCH2", "PUNCH3", "PUNCH4", "PUNCH5", "PUNCH6");
        }
        /// <summary>
        /// Runs once, after the launch. Its 0.25 on both fighters is longer than the 0.1 freezes in
        /// SkillA43.
        /// </summary>
        void Freeze(object data)
        {
            CControler controler = (CControler)data;
            controler.FreezeSelf(0.25f);
            controler.FreezeOther(0.25f);
        }
        void Move(object data)
        {
            CControler controler = (CControler)data;
            controler.MoveTo(controler.transform.position + 1.5f * controler.CForward, Utils.Frame2Second(11));
        }
        /// <summary>
        /// Launches the target into CommonFly2State with 7 and 0.4, plays only KICK4 and shakes the
        /// camera. It also deals the skill's only true-flag damage.
        /// </summary>
        void OtherFly(object data)
        {
            CControler controler = (CControler)data;
            controler.OtherFly("CommonFly2State", 7f, 0.4f, true);
            controler.PlaySound("KICK4");
            controler.OtherEffect("CartoonyPunchHeavy,0,1,0", true, 1f);
            controler.DoCameraShake();
            controler.DoDamageToOther(true);
        }
    }
}
