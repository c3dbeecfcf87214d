/*
 * Defines an 18-frame single-hit attack state that, compared with SkillB11, adds self effects and
 * a longer freeze. The attack2 animation starts at frame 0 and the hit lands at frame 9. Two
 * effects spawn on the attacker at frame 10, and a 0.2 freeze of both fighters follows at frame
 * 11. onSequenceEnd then sets Idle and switches the FSM to IdleState.
 */
using DG.Tweening;

public class SkillB12 : CAttackState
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
            // Hit, effects and freeze fall on consecutive frames 9, 10 and 11, so the freeze
            // starts only after both effects have been spawned.
            AddEvent(Utils.Frame2Second(9), OtherHit);
            AddEvent(Utils.Frame2Second(10), Effect);
            AddEvent(Utils.Frame2Second(11), Freeze);
        }

        void PlayAnima(object data)
        {
            CControler controler = (CControler)data;
            controler.TriggerAnima("any2attack2");
        }

        void OtherHit(object data)
        {
            CControler controler = (CControler)data;
            controler.DoCameraShake();
            controler.DoDamageToOther(true);
            controler.OtherFloat("5,2.5", true);
            controler.OtherEffect("SoftFightAction,0,1,0", true, 1f);
            controler.PlaySound("PUNCH1", "PUNCH2", "PUNCH3", "PUNCH4", "PUNCH5", "PUNCH6", "PUNCH7");
        }

        /// <summary>
        /// Spawns two effects on the attacker in the same step, both with the ",0,0,0" suffix and
        /// the arguments false and 2.
        /// </summary>
        void Effect(object data)
        {
            CControler controler = (CControler)data;
            controler.SelfEffect("CartoonyBodySlam,0,0,0", false, 2);
            controler.SelfEffect("MagicSoftMuzzleFire,0,0,0", false, 2);
        }

        /// <summary>
        /// 0.2 on both fighters, twice the 0.1 freeze that SkillB11 uses for the same hit.
        /// </summary>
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
