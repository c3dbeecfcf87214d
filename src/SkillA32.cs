/*
 * Runs an 80-frame, four-swing attack as a timed event sequence and then hands the state machine
 * back to IdleState. GetSequence wraps the caller's data in a new MySequence, and InitSequence
 * registers handlers at frame offsets. Each handler reads that data as a CControler to trigger
 * animations, hit effects, sounds and damage. Swings alternate with float hits, and one heavy
 * launch comes at frame 68. The Idle motion is set twice: once between the first two swings and
 * once just before the end.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SkillA32 : CAttackState
{
    public override Sequence GetSequence(object customData)
    {
        MySequence sequence = new MySequence();
        sequence.SetCustomData(customData);
        return sequence;
    }

    public override void onSequenceEnd(FSMCore fsm)
    {
        CControler controler=fsm.customData as CControler;
        fsm.SwitchState<IdleState>();
    }

    public class MySequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();
            // The 80 frames bound the schedule; the last event, SetMotion at 78, leaves two frames
            // before onSequenceEnd switches state.
            totalTime = Utils.Frame2Second(80);
            AddEvent(Utils.Frame2Second(0), PlayAttack);
            AddEvent(Utils.Frame2Second(20), PlayAttack1);
            AddEvent(Utils.Frame2Second(38), PlayAttack2);
            AddEvent(Utils.Frame2Second(53), PlayAttack3);

            // Float hits follow the swings a few frames in: hits at 2 and 15 come after the swing
            // at 0, hit 30 after swing 20, and hit 48 after swing 38. The swing at 53 is followed
            // by the launch at 68 instead of a hit.
            AddEvent(Utils.Frame2Second(2), OtherHit);
            AddEvent(Utils.Frame2Second(15), OtherHit);
            AddEvent(Utils.Frame2Second(30), OtherHit);
            AddEvent(Utils.Frame2Second(48), OtherHit);

            // The finisher uses OtherFly2, the only handler here that passes true to
            // DoDamageToOther.
            AddEvent(Utils.Frame2Second(68), OtherFly2);

            AddEvent(Utils.Frame2Second(78), SetMotion);
            // This entry is registered after the frame-78 one but comes earlier on the timeline:
            // at frame 19 it sets Idle one frame before PlayAttack1 triggers at 20.
            AddEvent(Utils.Frame2Second(19), SetMotion);
        }
        
        private void PlayAttack(object data)
        {
            CControler controler=data as CControler;
            controler.TriggerAnima("any2attack4",1.0f);
        }
        
        private void PlayAttack1(object data)
        {
            CControler controler=data as CControler;
            controler.TriggerAnima("any2attack7",1.0f);
        }
        
        private void PlayAttack2(object data)
        {
            CControler controler=data as CControler;
            controler.TriggerAnima("any2attack7_2",1.0f);
            // The motion is cleared as this swing starts, and the frame-78 SetMotion sets Idle
            // again.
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
            controler.OtherEffect("CartoonyFightAction2,0,1,0", true);
            // The second value is smaller than in SkillA31's float hits (0.75 against 1.5), and
            // the first value is the same.
            controler.OtherFloat("2,0.75");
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
            // This handler differs from OtherFly2 only in calling DoDamageToOther without an
            // argument.
            controler.DoDamageToOther();
        }
        
        private void OtherFly2(object data)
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
