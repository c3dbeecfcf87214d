/*
 * Moves a character toward its opponent and then enters its current skill state. The sequence's
 * length comes from MoveToOther when its first event fires, and the sequence end switches to the
 * state GetCurSkillStateName names.
 */
using UnityEngine;

public class MoveState : CAnimaState
{
    /// <summary>
    /// 自动移动，播放动画，使用速度计算位移
    /// </summary>
    public class MoveSequence:Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();
            totalTime = float.MaxValue;
            AddEvent(0,MoveTo);
        }

        private void MoveTo(object data)
        {
            var animator = (data as CControler);
            this.totalTime = animator.MoveToOther();
            // The run trigger fires only for moves longer than 0.1, so very short moves skip the
            // run animation.
            if (totalTime > 0.1f)
            {
                animator.animator.SetTrigger("any2run");
            }
        }
    }

    public override Sequence GetSequence(object customData)
    {
        var ms = new MoveSequence();
        ms.SetCustomData(customData);
        return ms;
    }

    public override void onSequenceEnd(FSMCore fsm)
    {
        base.onSequenceEnd(fsm);
        var animator = fsm.customData as CControler;
        //状态切换到攻击状态
        animator.SwitchState(animator.GetCurSkillStateName());
    }
}
