/*
 * Prepends an opening strike to the SkillA41 pattern, producing a 98-frame attack. GetSequence
 * wraps the caller's data in a MySequence, and InitSequence schedules handlers by frame, each of
 * which reads that data as a CControler. The opener plays its own animation, hits at frame 8 and
 * freezes both sides at 10; a second trigger at 13 then leads into the slash-and-swing run. That
 * run's swings, float hits, launch and final freeze are SkillA41's, shifted by 23 frames. No
 * scheduled event restores Idle, so onSequenceEnd sets it before switching to IdleState.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SkillA42 : CAttackState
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
        // Idle has to be set here because the handlers only ever clear the motion.
        controler.SetAnimateMotion("Idle");
        fsm.SwitchState<IdleState>();
    }

    public class MySequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();
            // The 98 frames leave seven frames after the launch at 91, the same margin as
            // SkillA41's 68-to-75.
            totalTime = Utils.Frame2Second(98);
            
            AddEvent(Utils.Frame2Second(0), PlayAttack2);
            AddEvent(Utils.Frame2Second(8), OtherHit1);
            // Freeze2 starts two frames after the opener's hit at 8. It freezes the target for 0.8
            // and self for 0.5, so the target stays frozen 0.3 longer.
            AddEvent(Utils.Frame2Second(10), Freeze2);
            
            // PlayAttack1 triggers any2attack1 at speed 1.5 and, unlike every other trigger here,
            // does not clear the motion.
            AddEvent(Utils.Frame2Second(13), PlayAttack1);
            // Slashes come at 23, 30, 36 and 43; these are SkillA41's 0, 7, 13 and 20 plus 23.
            AddEvent(Utils.Frame2Second(23), PlayAttack91);
            AddEvent(Utils.Frame2Second(30), PlayAttack92);
            AddEvent(Utils.Frame2Second(36), PlayAttack91);
            AddEvent(Utils.Frame2Second(43), PlayAttack92);
            AddEvent(Utils.Frame2Second(49), PlayAttack71);
            AddEvent(Utils.Frame2Second(69), PlayAttack72);
            AddEvent(Utils.Frame2Second(85), PlayAttack73);
            
            AddEvent(Utils.Frame2Second(16), CharEffect);
            AddEvent(Utils.Frame2Second(23), Effect1);
            AddEvent(Utils.Frame2Second(30), Effect2);
            AddEvent(Utils.Frame2Second(36), Effect1);
            AddEvent(Utils.Frame2Second(43), Effect2);
            
            // These hits do not follow SkillA41's slash timing. OtherHit1 at 23 shares the first
            // slash's frame and is followed by OtherHit2 at 25. The hits at 33, 40 and 45 each
            // come 2 to 4 frames after the slashes at 30, 36 and 43.
            AddEvent(Utils.Frame2Second(23), OtherHit1);
            AddEvent(Utils.Frame2Second(25), OtherHit2);
            AddEvent(Utils.Frame2Second(33), OtherHit1);
            AddEvent(Utils.Frame2Second(40), OtherHit2);
            AddEvent(Utils.Frame2Second(45), OtherHit1);
            
            // The float hits at 59 and 79 and the launch at 91 are SkillA41's 36, 56 and 68
            // shifted by 23.
            AddEvent(Utils.Frame2Second(59), OtherFloat);
            AddEvent(Utils.Frame2Second(79), OtherFloat);
            AddEvent(Utils.Frame2Second(91), OtherFly);
            
            // The freeze lands one frame after the second float hit, as in SkillA41 (79 then 80
            // here).
            AddEvent(Utils.Frame2Second(80), Freeze);
        }
        
        private void PlayAttack1(object data)
        {
            CControler controler=data as CControler;
            controler.TriggerAnima("any2attack1",1.5f);
        }
        private void PlayAttack2(object data)
        {
            CControler controler=data as CControler;
            // The opener's animation is used only by this skill; clearing the motion here lets the
            // later triggers run without an Idle reset in between.
            controler.TriggerAnima("any2SkillA42",1.0f);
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
            // The second argument is 2 here, against 1.5 in SkillA41's matching hits.
            controler.OtherHit("CommonHit1State",2f);
            controler.DoDamageToOther();
            controler.OtherEffect("CartoonyPunchLight,0,1,0", true);
            controler.PlaySound(new[]{"PUNCH1", "PUNCH2","PUNCH3","PUNCH4","PUNCH5","PUNCH6"});
        }
        
        
        private void OtherHit2(object data)
        {
            CControler controler=data as CControler;
            controler.OtherHit("CommonHit2State",2f);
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
        
        private void Freeze2(object data)
        {
            //冻结时间。
            CControler controler=data as CControler;
            // Self recovers from this freeze before the target does; the plain Freeze handler uses
            // an equal 0.1 for both sides.
            controler.FreezeSelf(0.5f);
            controler.FreezeOther(0.8f);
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
            controler.OtherFly("CommonFly2State",5f,0.4f,true);
            controler.PlaySound(new[]{"PUNCH1", "PUNCH2","PUNCH3","PUNCH4","PUNCH5","PUNCH6"});
            controler.OtherEffect("CartoonyPunchHeavy,0,1,0", true);
            controler.DoCameraShake();
            // Only this final launch passes true to DoDamageToOther; the hits and float hits call
            // it with no argument.
            controler.DoDamageToOther(true);
        }
    }
}
