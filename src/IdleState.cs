/*
 * Defines NullState, whose sequence length is float.MaxValue and so in practice never finishes,
 * and IdleState. IdleState plays the idle trigger, turns non-player characters toward the player
 * and schedules the death state once the character is found dead.
 */
using UnityEngine;

public class NullState : CAnimaState
{
    public class NullSequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();
            totalTime = float.MaxValue;
        }
    }

    public override Sequence GetSequence(object customData)
    {
        var ns = new NullSequence();
         ns.SetCustomData(customData);
        return ns;
    }
}

public class IdleState : CAnimaState
{
    public class IdelSequence : Sequence
    {
        public override void InitSequence()
        {
            base.InitSequence();
            totalTime = 1f;
            AddEvent(0f, PlayIdle);
        }

        private void PlayIdle(object data)
        {
            (data as CControler).TriggerAnima("any2idle");
        }
    }

    /// <summary>
    /// Ensures the death timer is scheduled only once while this flag is set, even though Stay runs
    /// every frame.
    /// </summary>
    bool enterDeath = false;
    public override void Stay(FSMCore fsm, float timeHeap)
    {
        base.Stay(fsm, timeHeap);
        var controler = fsm.customData as CControler;
        if (controler.Status.isDead&&!enterDeath)
        {
            enterDeath = true;
            MonoSinglton<TimerManager>.Instance.ApplyTimer(2, () =>
            {
                // Unity's overloaded null check also catches a controller destroyed before the
                // timer fires.
                if (controler != null)
                {
                    controler.SwitchState<Hit2DieStete>();
                }
            });
        }
        // Non-player characters face Left when the player's z is at least their own, and Right
        // otherwise; Shower-type characters keep their facing.
        if (!(controler.isPlayer)&&controler.cType!=CControler.CType.Shower)
        {
            //待机状态下，非玩家一直面对玩家
            bool isFaceLeft = MonoSinglton<BattleManager>.Instance.playerCtl.transform.position.z - controler.transform.position.z >= 0;
            controler.SetToward(isFaceLeft?CControler.Toward.Left:CControler.Toward.Right);
        }
    }

    public override Sequence GetSequence(object customData)
    {
        var _is = new IdelSequence();
        _is.SetCustomData(customData);
        return _is;
    }

    /// <summary>
    /// Left empty, so reaching the end of the idle sequence triggers no transition from this class.
    /// </summary>
    public override void onSequenceEnd(FSMCore fsm)
    {
        
    }
}
