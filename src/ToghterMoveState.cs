/*
 * Both fighters advance while each turns to face the other every frame. While BattleManager's
 * character distance exceeds the current battle distance both keep moving. Once within it, only
 * the side whose isPlayer equals BattleTarget switches to its skill state, and the other keeps
 * walking. The sequence length is float.MaxValue, so within this class the exit is that switch in
 * Stay.
 */
using UnityEngine;

public class ToghterMoveState : CAnimaState
{
    /// <summary>
    /// 一起往前移动
    /// </summary>
    public class MoveSequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();
            totalTime = float.MaxValue;
            AddEvent(0, MoveAnima);
        }

        private void MoveAnima(object data)
        {
            (data as CControler).animator.SetTrigger("any2run");
        }
    }

    public override void Enter(FSMCore fsm)
    {
        base.Enter(fsm);
        var controler = fsm.customData as CControler;
    }
    public override void Stay(FSMCore fsm, float timeHeap)
    {
        base.Stay(fsm, timeHeap);
        var controler = fsm.customData as CControler;
        var other = MonoSinglton<BattleManager>.Instance.GetOther(controler.isPlayer);

        // A character at or beyond the other's z faces Left, otherwise Right.
        if (controler.transform.position.z >= other.transform.position.z)
        {
            controler.SetToward(CControler.Toward.Left);
        }
        else
        {
            controler.SetToward(CControler.Toward.Right);
        }

        if (MonoSinglton<BattleManager>.Instance.CharacterDiantance > MonoSinglton<BattleManager>.Instance.curJudgeBattle.BattleDistance)
        {
            controler.transform.position += controler.Status.MoveSpeed * controler.CForward * timeHeap;
        }
        else
        {
            if (MonoSinglton<BattleManager>.Instance.curJudgeBattle.BattleTarget==controler.isPlayer)
            {
                //状态切换到攻击状态
                controler.SwitchState(controler.GetCurSkillStateName());
                // Returning here skips the movement below, so the attacker does not step forward
                // on the frame it switches state.
                return;
            }
            controler.transform.position += controler.Status.MoveSpeed * controler.CForward * timeHeap;
        }
    }

    public override Sequence GetSequence(object customData)
    {
        var ms = new MoveSequence();
        ms.SetCustomData(customData);
        return ms;
    }
}
