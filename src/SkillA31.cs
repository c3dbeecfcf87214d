/*
 * Runs a 60-frame attack as a timed event sequence and then returns the state machine to
 * IdleState. GetSequence builds a MySequence that carries the caller's custom data, and
 * InitSequence registers handlers at frame offsets. Each handler reads its argument as a
 * CControler to trigger animations, effects, sounds and damage. The schedule has three animation
 * triggers, two float hits, a triple launch finish, and a return to the Idle motion two frames
 * before the end.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SkillA31 : CAttackState
{
    public override Sequence GetSequence(object customData)
    {
        // A new sequence is built on each call, so each activation gets its own event list and
        // data. The handlers need that data to be a CControler, because 'as' yields null otherwise
        // and their first member call would throw.
        MySequence sequence = new MySequence();
        sequence.SetCustomData(customData);
        return sequence;
    }

    public override void onSequenceEnd(FSMCore fsm)
    {
        CControler controler=fsm.customData as CControler;
        // The state is left unconditionally once the sequence ends, with no check on hits or
        // input.
        fsm.SwitchState<IdleState>();
    }

    public class MySequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();
            // Every event below has to fit inside this length; the latest one, SetMotion at frame
            // 58, ends two frames before it.
            totalTime = Utils.Frame2Second(60);
            AddEvent(Utils.Frame2Second(0), PlayAttack);
            AddEvent(Utils.Frame2Second(18), PlayAttack2);
            AddEvent(Utils.Frame2Second(33), PlayAttack3);

            // Hits land between animation starts: frame 10 follows the swing at 0 and frame 28
            // follows the swing at 18. The third swing at 33 gets no OtherHit and leads into the
            // launches instead.
            AddEvent(Utils.Frame2Second(10), OtherHit);
            AddEvent(Utils.Frame2Second(28), OtherHit);

            // Three OtherFly calls land 3 frames apart (45, 48, 51) during the final swing. Each
            // one passes true to DoDamageToOther, which OtherHit does not.
            AddEvent(Utils.Frame2Second(45), OtherFly);
            AddEvent(Utils.Frame2Second(48), OtherFly);
            AddEvent(Utils.Frame2Second(51), OtherFly);

            AddEvent(Utils.Frame2Second(58), SetMotion);
        }
        
        private void PlayAttack(object data)
        {
            CControler controler=data as CControler;
            controler.TriggerAnima("any2attack7",1.0f);
        }
        
        private void PlayAttack2(object data)
        {
            CControler controler=data as CControler;
            controler.TriggerAnima("any2attack7_2",1.0f);
            // The motion name is cleared as this swing starts; SetMotion at frame 58 sets it back
            // to Idle.
            controler.SetAnimateMotion("");
        }
        
        private void PlayAttack3(object data)
        {
            CControler controler=data as CControler;
            controler.TriggerAnima("any2attack7_3",1.0f);
            controler.SetAnimateMotion("");
        }
        
        private void OtherHit(object data)
        {
            CControler controler=data as CControler;
            controler.OtherEffect("CartoonyFightAction2,0,0.1,0", true);
            controler.OtherFloat("2,1.5");
            // All seven sound names are passed together, and PlaySound is left to choose among
            // them.
            controler.PlaySound(new[]{"PUNCH1", "PUNCH2","PUNCH3","PUNCH4","PUNCH5","PUNCH6","PUNCH7"});
            controler.DoDamageToOther();
        }
        
        
        private void Freeze(object data)
        {
            //冻结时间。
            CControler controler=data as CControler;
            controler.FreezeSelf(0.15f);
            controler.FreezeOther(0.15f);
        }

        private void Move(object data)
        {
            //移动
            CControler controler=data as CControler;
            controler.MoveTo(controler.transform.position + 1.5f * controler.CForward, Utils.Frame2Second(11));
        }

        private void OtherFly(object data)
        {
            CControler controler=data as CControler;
            controler.OtherFly("CommonFly1State",7f,0.5f,true);
            controler.OtherEffect("CartoonyPunchHeavy,0,1,0", true);
            controler.PlaySound(new[]{"PUNCH1", "PUNCH2","PUNCH3","PUNCH4","PUNCH5","PUNCH6","PUNCH7"});
            controler.DoCameraShake();
            controler.DoDamageToOther(true);
        }
        
        private void SetMotion(object data)
        {
            CControler controler=data as CControler;
            controler.SetAnimateMotion("Idle");
        }
    }
}
