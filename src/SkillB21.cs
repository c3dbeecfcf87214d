/*
 * Defines a short 13-frame attack state. The SkillB21 animation starts at frame 0, and a yellow
 * slash effect spawns on the attacker at frame 4. A single hit, OtherHit2, lands at frame 6, with
 * no freeze scheduled. onSequenceEnd sets the Idle motion and switches the FSM to IdleState.
 */
using DG.Tweening;

public class SkillB21 : CAttackState
{
    public override Sequence GetSequence(object customData)
    {
        MySequence seq = new MySequence();
        seq.SetCustomData(customData);
        return seq;
    }

    /// <summary>
    /// Takes the controller from the FSM's customData, restores Idle, and only then switches to
    /// IdleState.
    /// </summary>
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

            totalTime = Utils.Frame2Second(13);

            // The slash effect leads the hit by two frames, 4 then 6, the same lead each strike
            // has in SkillB22 and SkillB23.
            AddEvent(Utils.Frame2Second(0), PlayAttack);
            AddEvent(Utils.Frame2Second(4), Effect1);
            AddEvent(Utils.Frame2Second(6), OtherHit2);
        }
        /// <summary>
        /// Triggers the animation without calling SetAnimateMotion, so the motion changes only when
        /// onSequenceEnd sets Idle.
        /// </summary>
        void PlayAttack(object data)
        {
            CControler controler = (CControler)data;
            controler.TriggerAnima("any2SkillB21");
        }

        void OtherHit(object data)
        {
            CControler controler = (CControler)data;
            // Light hit with a "1,1" lift and the false damage flag. OtherHit2, which passes the
            // true flag, is scheduled in its place.
            controler.OtherEffect("SwordHitBlueCriticalLegacy,0,1,0", true, 1f);
            controler.OtherFloat("1,1", true);
            controler.DoDamageToOther(false);
            controler.PlaySound(
                "KICK1",
                "KICK2",
                "KICK3",
                "KICK4"
            );
        }
        /// <summary>
        /// The one hit this skill schedules: a critical hit effect and a "1,1" lift on the target,
        /// damage with the true flag, and four kick sound names passed to PlaySound.
        /// </summary>
        void OtherHit2(object data)
        {
            CControler controler = (CControler)data;
            controler.OtherEffect("SwordHitBlueCriticalLegacy,0,1,0", true, 1f);
            controler.OtherFloat("1,1", true);
            controler.DoDamageToOther(true);
            controler.PlaySound( "KICK1", "KICK2", "KICK3", "KICK4");
        }

        void Freeze(object data)
        {
            CControler controler = (CControler)data;
            controler.FreezeSelf(0.15f);
            controler.FreezeOther(0.15f);
        }

        void Move(object data)
        {

            CControler controler = (CControler)data;
            controler.MoveTo(controler.transform.position + 1.5f * controler.CForward, Utils.Frame2Second(11));

        }


        void Effect1(object data)
        {
            CControler controler = (CControler)data;
            controler.SelfEffect("SwordSlashThickYellow,0,1,0", true);
        }
        void Effect2(object data)
        {
            CControler controler = (CControler)data;
            controler.SelfEffect("SwordSlashThickRed,0,1,0", true);
        }
    }
}
