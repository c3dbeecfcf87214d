/*
 * Retreat state. The sequence length is taken from curRunTime, Stay pushes the character along
 * CForward at MoveSpeed every frame, and the sequence end returns to IdleState. The distance
 * covered is about MoveSpeed × curRunTime, for example 3 × 0.5 = 1.5.
 */
using UnityEngine;

/// <summary>
/// 回退，相当于撤退
/// </summary>
public class RunSatte : CAnimaState
{
    /// <summary>
    /// 通过动画的方式向回移动
    /// </summary>
    public class RunSequence:Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();
            totalTime = float.MaxValue;
            AddEvent(0, RunTo);
        }

        private void RunTo(object data)
        {
            var animator = (data as CControler); 
            this.totalTime = animator.curRunTime;
            // Runs of 0.1 or less skip the run animation, but Stay still moves the character for
            // their length.
            if (totalTime > 0.1f)
            {
                animator.animator.SetTrigger("any2run");
            }
        }
    }

    public override void Stay(FSMCore fsm, float timeHeap)
    {
        base.Stay(fsm, timeHeap);
        var controler = fsm.customData as CControler;
        controler.transform.position += controler.CForward * controler.Status.MoveSpeed * timeHeap;
    }

    public override Sequence GetSequence(object customData)
    {
        var rs = new RunSequence();
        rs.SetCustomData(customData);
        return rs;
    }

    public override void onSequenceEnd(FSMCore fsm)
    {
        base.onSequenceEnd(fsm);
        fsm.SwitchState<IdleState>();
    }
}
