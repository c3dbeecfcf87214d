/*
 * Extends the same swing-and-float pattern to a 106-frame attack of six swings, then switches the
 * state machine to IdleState when the sequence ends. GetSequence builds a MySequence holding the
 * caller's data, and InitSequence maps frame offsets to handlers, each of which treats that data
 * as a CControler. The middle pair of swings (PlayAttack1 then PlayAttack2) is scheduled twice, at
 * 20/38 and 53/71, with float hits between them. The finish is three heavy launches at frames 95,
 * 98 and 101.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SkillA33 : CAttackState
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
            // Six swings plus their hits need this longer 106-frame window; the latest event,
            // SetMotion at 105, comes one frame before it closes.
            totalTime = Utils.Frame2Second(106);
            AddEvent(Utils.Frame2Second(0), PlayAttack);
            AddEvent(Utils.Frame2Second(20), PlayAttack1);
            AddEvent(Utils.Frame2Second(38), PlayAttack2);
            // This repeats the 20 and 38 pair 33 frames later (at 53 and 71). The hits at 63 and
            // 81 mirror the ones at 30 and 48 by the same offset.
            AddEvent(Utils.Frame2Second(53), PlayAttack1);
            AddEvent(Utils.Frame2Second(71), PlayAttack2);
            AddEvent(Utils.Frame2Second(86), PlayAttack3);

            // Each hit lands between swing triggers: for example, the hit at 2 comes after the
            // swing at 0, and the hit at 15 comes before the swing at 20.
            AddEvent(Utils.Frame2Second(2), OtherHit);
            AddEvent(Utils.Frame2Second(15), OtherHit);
            AddEvent(Utils.Frame2Second(30), OtherHit);
            AddEvent(Utils.Frame2Second(48), OtherHit);
            AddEvent(Utils.Frame2Second(63), OtherHit);
            AddEvent(Utils.Frame2Second(81), OtherHit);

            // The launches at 95 and 98 call DoDamageToOther with no argument; only the last one,
            // at 101 through OtherFly2, passes true.
            AddEvent(Utils.Frame2Second(95), OtherFly);
            AddEvent(Utils.Frame2Second(98), OtherFly);
            AddEvent(Utils.Frame2Second(101), OtherFly2);

            AddEvent(Utils.Frame2Second(105), SetMotion);
            // Each of these Idle settings lands one frame before a swing trigger: 19 before 20, 37
            // before 38, and 70 before 71.
            AddEvent(Utils.Frame2Second(19), SetMotion);
            AddEvent(Utils.Frame2Second(37), SetMotion);
            AddEvent(Utils.Frame2Second(70), SetMotion);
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
            // This clears the motion that SetMotion set one frame earlier, at frame 37 or 70.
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
            controler.DoDamageToOther();
        }
        
        private void OtherFly2(object data)
        {
            CControler controler=data as CControler;
            controler.OtherFly("CommonFly1State",7f,0.5f,true);
            controler.OtherEffect("CartoonyPunchHeavy,0,1,0", true);
            controler.PlaySound(new[]{"PUNCH1", "PUNCH2","PUNCH3","PUNCH4","PUNCH5","PUNCH6","PUNCH7"});
            controler.DoCameraShake();
            // The true argument is passed only on the final launch, so only the last of the three
            // fly events differs in damage handling.
            controler.DoDamageToOther(true);
        }
        
        private void SetMotion(object data)
        {
            CControler controler=data as CControler;
            controler.SetAnimateMotion("Idle");
        }
    }
}
