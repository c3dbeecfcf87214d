/*
 * Defines a 34-frame, three-strike attack state on the attack6 animation. Strikes come nine frames
 * apart, each as a slash effect on the attacker followed two frames later by a hit on the target.
 * The first two strikes use the yellow slash and the false damage flag. The third uses the red
 * slash and true. onSequenceEnd sets Idle and switches the FSM to IdleState.
 */
using DG.Tweening;

public class SkillB22 : CAttackState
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

            totalTime = Utils.Frame2Second(34);

            AddEvent(Utils.Frame2Second(0), PlayAttack);
            // Strike pattern: effects at 4, 13 and 22 and hits at 6, 15 and 24, so each hit trails
            // its slash by two frames. Ten frames remain after the last hit before frame 34.
            AddEvent(Utils.Frame2Second(4), Effect1);
            AddEvent(Utils.Frame2Second(6), OtherHit);
            AddEvent(Utils.Frame2Second(13), Effect1);
            AddEvent(Utils.Frame2Second(15), OtherHit);
            // The third strike changes to the red Effect2 and to OtherHit2, which passes true to
            // DoDamageToOther.
            AddEvent(Utils.Frame2Second(22), Effect2);
            AddEvent(Utils.Frame2Second(24), OtherHit2);
        }
        void PlayAttack(object data)
        {
            CControler controler = (CControler)data;
            controler.TriggerAnima("any2attack6");
        }

        /// <summary>
        /// Hit for the first two strikes: critical hit effect and "1,1" lift on the target, damage
        /// with the false flag, and four kick sound names.
        /// </summary>
        void OtherHit(object data)
        {
            CControler controler = (CControler)data;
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
        /// Identical to OtherHit except for the true damage flag, so only the final strike uses it.
        /// </summary>
        void OtherHit2(object data)
        {
            CControler controler = (CControler)data;
            controler.OtherEffect("SwordHitBlueCriticalLegacy,0,1,0", true, 1f);
            controler.OtherFloat("1,1", true);
            controler.DoDamageToOther(true);
            controler.PlaySound("KICK1", "KICK2", "KICK3", "KICK4");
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
