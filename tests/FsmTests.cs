using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Every attack and hit of a fighter is a state whose sequence fires timed events (damage is dealt
/// inside them) and whose end hands over to the next state; the battle waits for both fighters to
/// be back in IdleState before the next turn.
/// </summary>
public class FsmTests
{
    /// <summary>
    /// A state whose events are added out of time order; each event writes its name.
    /// </summary>
    class RecordingState : CAnimaState
    {
        public class RecordingSequence : Sequence
        {
            public override void InitSequence()
            {
                base.InitSequence();
                totalTime = 0.5f;
                AddEvent(0.3f, data => ((List<string>)data).Add("c"));
                AddEvent(0.1f, data => ((List<string>)data).Add("a"));
                AddEvent(0.2f, data => ((List<string>)data).Add("b1"));
                AddEvent(0.2f, data => ((List<string>)data).Add("b2"));
            }
        }

        public override Sequence GetSequence(object customData)
        {
            var seq = new RecordingSequence();
            seq.SetCustomData(customData);
            return seq;
        }

        public override void onSequenceEnd(FSMCore fsm)
        {
            base.onSequenceEnd(fsm);
            ((List<string>)fsm.customData).Add("end");
        }
    }

    [Fact]
    public void EventsFireInTimeOrderAsTheMachineTicks()
    {
        var log = new List<string>();
        var fsm = new CFSM();
        fsm.SetCustomData(log);
        fsm.AddState(new RecordingState());

        Tick(fsm, 0.15f);
        Assert.Equal(new[] { "a" }, log);

        Tick(fsm, 0.1f);
        Assert.Equal(new[] { "a", "b1", "b2" }, log);

        Tick(fsm, 1f);
        Assert.Equal(new[] { "a", "b1", "b2", "c", "end" }, log);

        // A finished sequence neither fires again nor ends twice.
        Tick(fsm, 1f);
        Assert.Equal(5, log.Count);
    }

    static void Tick(FSMCore fsm, float seconds)
    {
        for (int i = 0; i < Mathf.RoundToInt(seconds * 60); i++)
        {
            fsm.TickTime(1f / 60f);
        }
    }

    /// <summary>
    /// State changes of both fighters ("From>To"), and whether a fighter lost health while the
    /// other was in a skill state.
    /// </summary>
    class BattleRecord
    {
        public List<string> transitions = new List<string>();
        public bool damagedBySkill;
    }

    /// <summary>
    /// Runs the start program's scene on a fresh save, opening on the main screen with one skill
    /// piece equipped, and watches the level-1 battle.
    /// </summary>
    static BattleRecord RunBattle(float seconds)
    {
        TestGame.Build(TestGame.NewSave());
        TestGame.Player.opLoaded = 1;
        TestGame.Player.equipSkills[0] = "A,1";

        var record = new BattleRecord();
        var lastState = new Dictionary<CControler, string>();
        var lastHealth = new Dictionary<CControler, double>();
        BattleManager battle = MonoSinglton<BattleManager>.Instance;
        for (int frame = 0; frame < seconds * 60; frame++)
        {
            EngineHost.Frame();
            // A fresh save opens the first tutorial instead of starting the battle; start it as
            // the tutorial does when it ends.
            if (frame == 120 && !battle.isUnderGroupBattle)
            {
                MonoSinglton<GameManager>.Instance.BeginSceneLevelBattle();
            }
            foreach (CControler fighter in new[] { battle.playerCtl, battle.currentTargetEnemy })
            {
                if (fighter == null)
                    continue;
                string state = fighter.CurState;
                double health = fighter.Status.GetCurrentHealth();
                if (lastState.ContainsKey(fighter) && lastState[fighter] != state)
                {
                    record.transitions.Add(lastState[fighter] + ">" + state);
                }
                CControler other = battle.GetOther(fighter.isPlayer);
                if (lastHealth.ContainsKey(fighter) && health < lastHealth[fighter] && other != null && IsAttackState(other.CurState))
                {
                    record.damagedBySkill = true;
                }
                lastState[fighter] = state;
                lastHealth[fighter] = health;
            }
        }
        return record;
    }

    static bool IsAttackState(string stateName)
    {
        Type type = typeof(CAttackState).Assembly.GetType(stateName);
        return type != null && typeof(CAttackState).IsAssignableFrom(type);
    }

    [Fact]
    public void SkillStateSwitchesToIdleWhenItsSequenceEnds()
    {
        BattleRecord record = RunBattle(20);
        Assert.Contains(record.transitions, t => IsAttackState(t.Split('>')[0]) && t.EndsWith(">IdleState"));
    }

    [Fact]
    public void FighterTakesDamageFromTheOthersSkill()
    {
        BattleRecord record = RunBattle(20);
        Assert.True(record.damagedBySkill, string.Join(" ", record.transitions));
    }
}
