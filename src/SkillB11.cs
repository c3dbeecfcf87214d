/*
 * Defines an 18-frame single-hit attack state. MySequence plays attack2 at frame 0, lands one hit
 * at frame 9 and freezes both fighters just after frame 10. Each callback casts its data to
 * CControler, and onSequenceEnd sets Idle and switches the FSM to IdleState.
 */
using DG.Tweening;

public class SkillB11 : CAttackState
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
            AddEvent(Utils.Frame2Second(9), OtherHit);
            // Adding 0.05 to the frame-10 time puts the freeze off the whole-frame grid, a frame
            // and 0.05 after the hit at frame 9.
            AddEvent(Utils.Frame2Second(10) + 0.05f, Freeze);
        }

        void PlayAnima(object data)
        {
            CControler controler = (CControler)data;
            controler.TriggerAnima("any2attack2");
        }

        /// <summary>
        /// As the skill's only hit, it shakes the camera and passes true to DoDamageToOther. It
        /// also lifts the target with "5,2.5", well above the "1,0.5" lifts of SkillB13.
        /// </summary>
        void OtherHit(object data)
        {
            CControler controler = (CControler)data;
            controler.DoCameraShake();
            controler.DoDamageToOther(true);
            controler.OtherFloat("5,2.5", true);
            controler.OtherEffect("SoftFightAction,0,1,0", true, 1f);
            controler.PlaySound("PUNCH1", "PUNCH2", "PUNCH3", "PUNCH4", "PUNCH5", "PUNCH6", "PUNCH7");
        }

        void Freeze(object data)
        {
            CControler controler = (CControler)data;
            controler.FreezeSelf(0.1f);
            controler.FreezeOther(0.1f);
        }

        void Move(object data)
        {
            CControler controler = (CControler)data;
            controler.RunForward(0.4f);
        }
    }
}
