/*
 * Defines a 54-frame attack state made of two chained animations. The attack6 phase strikes three
 * times, slash then hit two frames later at 4/6, 13/15 and 22/24. These hits all use the false
 * damage flag and a lower "1,0.5" lift. At frame 33 the motion is set to Idle, and the SkillB23
 * animation starts at 34. A downward red slash at 40 then leads the final true-damage hit at 45,
 * and onSequenceEnd sets Idle again and switches the FSM to IdleState.
 */
using DG.Tweening;

public class SkillB23 : CAttackState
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

            totalTime = Utils.Frame2Second(54);

            AddEvent(Utils.Frame2Second(0), PlayAttack);
            AddEvent(Utils.Frame2Second(4), Effect1);
            AddEvent(Utils.Frame2Second(6), OtherHit);
            AddEvent(Utils.Frame2Second(13), Effect1);
            AddEvent(Utils.Frame2Second(15), OtherHit);
            AddEvent(Utils.Frame2Second(22), Effect1);
            AddEvent(Utils.Frame2Second(24), OtherHit);


            // Idle is set at frame 33, one frame before PlayAttack2 triggers the second animation
            // at 34, which separates the two phases.
            AddEvent(Utils.Frame2Second(33), SetMotion);
            AddEvent(Utils.Frame2Second(34), PlayAttack2);
            // Effect3 leads the finishing hit by five frames, 40 then 45, longer than the
            // two-frame lead in the first phase. Nine frames remain after the hit before frame 54.
            AddEvent(Utils.Frame2Second(40), Effect3);
            AddEvent(Utils.Frame2Second(45), OtherHit2);
        }
        void PlayAttack(object data)
        {
            CControler controler = (CControler)data;
            controler.TriggerAnima("any2attack6");
        }

        void PlayAttack2(object data)
        {
            CControler controler = (CControler)data;
            controler.TriggerAnima("any2SkillB23");
        }

        /// <summary>
        /// First-phase hit: the lift is "1,0.5", lower than the "1,1" of OtherHit2, and the damage
        /// flag is false.
        /// </summary>
        void OtherHit(object data)
        {
            CControler controler = (CControler)data;
            controler.OtherEffect("SwordHitBlueCriticalLegacy,0,1,0", true, 1f);
            controler.OtherFloat("1,0.5", true);
            controler.DoDamageToOther(false);
            controler.PlaySound(
                "KICK1",
                "KICK2",
                "KICK3",
                "KICK4"
            );
        }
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

        void SetMotion(object data)
        {
            CControler controler = (CControler)data;
            controler.SetAnimateMotion("Idle");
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

        /// <summary>
        /// Passes the extra arguments 2 and true, which Effect1 leaves out.
        /// </summary>
        void Effect3(object data)
        {
            CControler controler = (CControler)data;
            controler.SelfEffect("SwordSlashThickRedDown,0,1,0", true, 2,true);
        }
    }
}
