/*
 * Defines a 48-frame attack state that extends the SkillB31 punch rush into a second animation.
 * attack8 starts at frame 0, and five light hits land four frames apart from 4 to 20, alternating
 * Hit1 and Hit2. The motion is set to Idle at frame 22, and the SkillB32 animation starts at 23.
 * The launching hit comes at 30 with a 0.25 freeze of both fighters at 31, and onSequenceEnd sets
 * Idle and switches the FSM to IdleState.
 */
using DG.Tweening;

public class SkillB32 : CAttackState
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

            totalTime = Utils.Frame2Second(48);

            AddEvent(Utils.Frame2Second(0), PlayAttack);
            // These two are registered before the hits but fall at frames 22 and 23, after the
            // last light hit at 20. Idle is set one frame before the SkillB32 trigger.
            AddEvent(Utils.Frame2Second(22), SetMotion);
            AddEvent(Utils.Frame2Second(23), PlayAttack2);
            AddEvent(Utils.Frame2Second(1), CharEffect);
            // Five hits at 4, 8, 12, 16 and 20. With an odd count, the rush starts and ends on
            // OtherHit1.
            AddEvent(Utils.Frame2Second(4), OtherHit1);
            AddEvent(Utils.Frame2Second(8), OtherHit2);
            AddEvent(Utils.Frame2Second(12), OtherHit1);
            AddEvent(Utils.Frame2Second(16), OtherHit2);
            AddEvent(Utils.Frame2Second(20), OtherHit1);
            // The launch lands seven frames after PlayAttack2 (23 to 30). The freeze a frame later
            // leaves 17 frames before frame 48.
            AddEvent(Utils.Frame2Second(30), OtherFly);
            AddEvent(Utils.Frame2Second(31), Freeze);
        }
        void PlayAttack(object data)
        {
            CControler controler = (CControler)data;
            controler.TriggerAnima("any2attack8");
        }
        void PlayAttack2(object data)
        {
            CControler controler = (CControler)data;
            controler.TriggerAnima("any2SkillB32");
        }
        void CharEffect(object data)
        {
            CControler controler = (CControler)data;
        }
        /// <summary>
        /// Shared with OtherHit2 across the five rush hits, and differs from it only in the hit
        /// state name.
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
        void Freeze(object data)
        {
            CControler controler = (CControler)data;
            controler.FreezeSelf(0.25f);
            controler.FreezeOther(0.25f);
        }
        void SetMotion(object data)
        {
            CControler controler = (CControler)data;
            controler.SetAnimateMotion("Idle");
        }
        /// <summary>
        /// Same launch as in SkillB31: CommonFly2State with 7 and 0.4, KICK4 only, a camera shake,
        /// and the skill's only true damage flag.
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
