/*
 * Drives a 75-frame attack that opens with four fast alternating slashes and finishes with a
 * three-part swing ending in a launch. GetSequence makes a MySequence holding the caller's data,
 * and InitSequence schedules handlers by frame, each of which reads that data as a CControler.
 * Each slash pairs an animation trigger with a left or right self effect on the same frame, and a
 * hit reaction follows a few frames later. Unlike the A3 skills, no scheduled event restores the
 * Idle motion; onSequenceEnd does it before switching to IdleState.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SkillA41 : CAttackState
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
        // The scheduled handlers only clear the motion, so Idle has to be set here before the
        // state switch.
        controler.SetAnimateMotion("Idle");
        fsm.SwitchState<IdleState>();
    }

    public class MySequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();
            // The 75 frames cover the launch at 68 plus seven frames of follow-through.
            totalTime = Utils.Frame2Second(75);
            
            // Slashes alternate between 9_1 and 9_2 at frames 0, 7, 13 and 20, with gaps of 7, 6
            // and 7 frames. The 7-series swing then starts at 26.
            AddEvent(Utils.Frame2Second(0), PlayAttack91);
            AddEvent(Utils.Frame2Second(7), PlayAttack92);
            AddEvent(Utils.Frame2Second(13), PlayAttack91);
            AddEvent(Utils.Frame2Second(20), PlayAttack92);
            AddEvent(Utils.Frame2Second(26), PlayAttack71);
            AddEvent(Utils.Frame2Second(46), PlayAttack72);
            AddEvent(Utils.Frame2Second(62), PlayAttack73);
            
            // In this schedule, Effect1 (the left slash) always shares a frame with PlayAttack91,
            // and Effect2 (the right slash) always shares one with PlayAttack92.
            AddEvent(Utils.Frame2Second(0), Effect1);
            AddEvent(Utils.Frame2Second(7), Effect2);
            AddEvent(Utils.Frame2Second(13), Effect1);
            AddEvent(Utils.Frame2Second(20), Effect2);
            
            // Hit reactions alternate as well: CommonHit2State at 2 and 17, and CommonHit1State at
            // 10 and 22. Each comes 2 to 4 frames after its slash (0→2, 7→10, 13→17, 20→22).
            AddEvent(Utils.Frame2Second(2), OtherHit2);
            AddEvent(Utils.Frame2Second(10), OtherHit1);
            AddEvent(Utils.Frame2Second(17), OtherHit2);
            AddEvent(Utils.Frame2Second(22), OtherHit1);
            
            // The float hits land 10 frames after the swings at 26 and 46, and the launch at 68
            // follows the frame-62 swing by 6 frames.
            AddEvent(Utils.Frame2Second(36), OtherFloat);
            AddEvent(Utils.Frame2Second(56), OtherFloat);
            AddEvent(Utils.Frame2Second(68), OtherFly);
            
            // Both sides freeze for 0.1 one frame after the second float hit at 56, just before
            // the last swing at 62.
            AddEvent(Utils.Frame2Second(57), Freeze);
        }
        
        private void PlayAttack1(object data)
        {
            CControler controler=data as CControler;
            controler.TriggerAnima("any2attack1",1.5f);
            controler.SetAnimateMotion("");
        }
        
        private void PlayAttack91(object data)
        {
            CControler controler=data as CControler;
            controler.TriggerAnima("any2attack9_1",1.0f);
            controler.SetAnimateMotion("");
        }
        
        private void PlayAttack92(object data)
        {
            CControler controler=data as CControler;
            controler.TriggerAnima("any2attack9_2",1.0f);
            controler.SetAnimateMotion("");
        }
        
        private void PlayAttack71(object data)
        {
            CControler controler=data as CControler;
            controler.TriggerAnima("any2attack7",1.0f);
            controler.SetAnimateMotion("");
        }
        
        private void PlayAttack72(object data)
        {
            CControler controler=data as CControler;
            controler.TriggerAnima("any2attack7_2",1.0f);
            controler.SetAnimateMotion("");
        }
        
        private void PlayAttack73(object data)
        {
            CControler controler=data as CControler;
            controler.TriggerAnima("any2attack7_3",1.0f);
            controler.SetAnimateMotion("");
        }
        
        private void CharEffect(object data)
        {
            CControler controler=data as CControler;
        }
        
        private void OtherHit1(object data)
        {
            CControler controler=data as CControler;
            // OtherHit1 and OtherHit2 differ only in the hit state name; both pass 1.5 as the
            // second argument.
            controler.OtherHit("CommonHit1State",1.5f);
            controler.DoDamageToOther();
            controler.OtherEffect("CartoonyPunchLight,0,1,0", true);
            controler.PlaySound(new[]{"PUNCH1", "PUNCH2","PUNCH3","PUNCH4","PUNCH5","PUNCH6"});
        }
        
        
        private void OtherHit2(object data)
        {
            CControler controler=data as CControler;
            controler.OtherHit("CommonHit2State",1.5f);
            controler.DoDamageToOther();
            controler.OtherEffect("CartoonyPunchLight,0,1,0", true);
            controler.PlaySound(new[]{"PUNCH1", "PUNCH2","PUNCH3","PUNCH4","PUNCH5","PUNCH6"});
        }
        
        private void Effect1(object data)
        {
            CControler controler=data as CControler;
            controler.SelfEffect("SwordSlashThickRed_Left,0,1,0", true);
        }
        
        private void Effect2(object data)
        {
            CControler controler=data as CControler;
            controler.SelfEffect("SwordSlashThickRed_Right,0,1,0", true);
        }
        
        
        private void Freeze(object data)
        {
            //冻结时间。
            CControler controler=data as CControler;
            controler.FreezeSelf(0.1f);
            controler.FreezeOther(0.1f);
        }

        private void Move(object data)
        {
            //移动
            CControler controler=data as CControler;
            controler.MoveTo(controler.transform.position + 1.5f * controler.CForward, Utils.Frame2Second(11));
        }
        
        private void OtherFloat(object data)
        {
            CControler controler=data as CControler;
            controler.OtherEffect("CartoonyFightAction2,0,1,0", true);
            controler.OtherFloat("2,1.5");
            controler.PlaySound(new[]{"PUNCH1", "PUNCH2","PUNCH3","PUNCH4","PUNCH5","PUNCH6","PUNCH7"});
            controler.DoDamageToOther();
        }
        
        private void OtherFly(object data)
        {
            CControler controler=data as CControler;
            // This uses CommonFly2State with 5 and 0.4, where the A3 skills pass CommonFly1State
            // with 7 and 0.5.
            controler.OtherFly("CommonFly2State",5f,0.4f,true);
            controler.PlaySound(new[]{"PUNCH1", "PUNCH2","PUNCH3","PUNCH4","PUNCH5","PUNCH6"});
            controler.OtherEffect("CartoonyPunchHeavy,0,1,0", true);
            controler.DoCameraShake();
            // Only this final launch passes true to DoDamageToOther; every other damage call in
            // this schedule passes nothing.
            controler.DoDamageToOther(true);
        }
    }
}
