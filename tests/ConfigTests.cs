using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The shipped config (src/Resources) loads the way the game loads it, through GameConfigMgr's
/// Awake, and its parts fit together: every unlock level GameConfig names is a level of the level
/// table, and every skill asset names a state that StateSpell registers (fighters switch to a
/// skill's state by that name).
/// </summary>
public class ConfigTests
{
    static GameConfigMgr LoadConfig(List<string> log)
    {
        EngineHost.Reset();
        EngineHost.Log = log.Add;
        GameObject go = new GameObject("GameConfigMgr");
        return go.AddComponent<GameConfigMgr>();
    }

    [Fact]
    public void ConfigLoadsWithoutErrors()
    {
        List<string> log = new List<string>();
        try
        {
            GameConfigMgr config = LoadConfig(log);

            Assert.NotNull(config.gameConfig);
            Assert.Contains("Config  Awake", log);
            Assert.False(log.Any(line => line.StartsWith("Error") || line.StartsWith("Warning")), string.Join("\n", log));
            Assert.False(config.gameConfig.ShowMode);
            Assert.False(config.gameConfig.isOpenDebugConsole);
        }
        finally
        {
            EngineHost.Log = Console.Out.WriteLine;
        }
    }

    [Fact]
    public void EveryUnlockLevelIsALevelOfTheTable()
    {
        List<string> log = new List<string>();
        try
        {
            GameConfigMgr config = LoadConfig(log);
            GameConfig game = config.gameConfig;
            int[] unlockLevels =
            {
                game.showPlotLevel, game.unlockPlotLevel, game.showAcupointLevel, game.unlockAcupointLevel,
                game.showEquipLevel, game.unlockEquipLevel, game.showChallengeLevel, game.unlockChallengeLevel,
                game.showSchoolLevel, game.unlockSchoolLevel, game.showDailyMissionLevel, game.unlockDailyMissionLevel,
                game.BlockingModeUnlockLevel, game.BlockingFunctionUnlockLevel, game.NewSkillUpUnlockLevel,
                game.RandomMoneyOpenLevel, game.freeEquipUnlockLevel
            };
            // The code names these levels itself: the guides, the level-20 block, the sign-in and
            // offline money from 23, revive after 25, the first comic at 51.
            int[] codeLevels = { 1, 2, 3, 7, 10, 11, 12, 14, 15, 17, 19, 20, 23, 25, 26, 51 };
            IEnumerable<int> challengeLevels = config.ChallengeDatas.Select(data => data.unlockLevel);

            foreach (int level in unlockLevels.Concat(codeLevels).Concat(challengeLevels))
            {
                Assert.True(config.FindSecenLevelData(level) != null, "no row for level " + level);
            }
            // Every level spawns enemies that exist and that fight with skills that exist.
            for (int level = 1; level <= config.MaxSceneLevel; level++)
            {
                SpawnData spawn = config.FindSecenLevelData(level).levelSpawnData;
                Assert.True(spawn != null && spawn.spawnList.Count > 0, "no spawn for level " + level);
                foreach (SpawnData.SpawnOnce once in spawn.spawnList)
                {
                    EnemyData enemy = config.FindEnemyDataByUid(once.EnemyIdentity);
                    Assert.True(enemy != null && enemy.enemySkillList.Count > 0, once.EnemyIdentity);
                    Assert.All(enemy.enemySkillList, skill => Assert.NotNull(config.FindSkillData(skill.SkillIdentity)));
                }
            }
            // The level bar and the recommended power draw every fifth level as a boss.
            for (int level = 5; level <= config.MaxSceneLevel; level += 5)
            {
                SceneLevelData data = config.FindSecenLevelData(level);
                Assert.True(data.isBossLevel, "level " + level + " is not a boss");
                Assert.NotNull(config.FindAwardConfig(data.DropUid));
            }
            Assert.NotNull(config.FindAwardConfig("FreeAward_Guide"));
        }
        finally
        {
            EngineHost.Log = Console.Out.WriteLine;
        }
    }

    class RecordingFsm : CFSM
    {
        public readonly HashSet<Type> States = new HashSet<Type>();

        public override void AddState(FSMState state)
        {
            States.Add(state.GetType());
        }
    }

    [Fact]
    public void EverySkillNamesARegisteredState()
    {
        List<string> log = new List<string>();
        try
        {
            GameConfigMgr config = LoadConfig(log);
            RecordingFsm fsm = new RecordingFsm();
            StateSpell.SpellAllState(fsm);

            SkillData[] skills = Resources.LoadAll<SkillData>("Config/Skills");
            Assert.NotEmpty(skills);
            foreach (SkillData skill in skills)
            {
                // CControler.SwitchState resolves the name with Type.GetType inside the game
                // assembly.
                Type state = typeof(StateSpell).Assembly.GetType(skill.stateName);
                Assert.True(state != null && fsm.States.Contains(state), skill.identity + " names " + skill.stateName);
                Assert.NotNull(config.FindSkillData(skill.identity));
            }
            foreach (SkillGroupData group in config.gameConfig.skillGroups)
            {
                foreach (SkillGroupData.SingleSkillData single in group.groupSkillDatas)
                {
                    Assert.NotNull(single.skillData);
                }
            }
        }
        finally
        {
            EngineHost.Log = Console.Out.WriteLine;
        }
    }
}
