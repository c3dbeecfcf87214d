using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

/// <summary>
/// The battle and level jobs run through the start's scene and the buttons' own listeners: the
/// auto-battle through the levels with the boss chest, losses, the blocked boss and its retry, the
/// revive, the defeat popup, parrying with the daily blocking challenge and the power hint. Each
/// test starts from a save written by the game's own save code: a player past the tutorials
/// standing on a level, with one weak piece or five equal ones equipped.
/// </summary>
public class BattleJobTests
{
    static readonly string[] Weak = { "A,1", "Null", "Null", "Null", "Null" };
    static readonly string[] Strong = Five("A,20").ToArray();

    /// <summary>
    /// Writes the save (the level past the tutorials, the equipped pieces, then the change) and
    /// starts the game on it; the first frame has run.
    /// </summary>
    static void Start(int level, IEnumerable<string> pieces, Action change = null)
    {
        BuildPrepared(level, () =>
        {
            Player.equipSkills = pieces.ToList();
            change?.Invoke();
        });
        EngineHost.Frame();
    }

    /// <summary>
    /// Taps the block button as a player who watches the enemy: a little after each enemy skill
    /// starts, before its hit lands. Runs until done, at most the given game seconds.
    /// </summary>
    static bool ParryUntil(Button block, Func<bool> done, float seconds)
    {
        string lastState = "";
        int tapFrame = -1;
        for (int frame = 0; frame < seconds * 60; frame++)
        {
            if (done())
                return true;
            CControler enemy = BattleManager.Instance.currentTargetEnemy;
            string state = enemy != null ? enemy.CurState : "";
            if (state != lastState && state.StartsWith("Skill"))
                tapFrame = frame + 10;
            lastState = state;
            if (frame == tapFrame)
                EngineHost.Click(block.gameObject);
            EngineHost.Frame();
        }
        return done();
    }

    [Fact]
    public void KillsPayAndClearedLevelsLeadToTheBossChest()
    {
        Start(4, Five("A,5"));
        SceneLevelData level4 = MonoSinglton<GameConfigMgr>.Instance.FindSecenLevelData(4);
        int minions = MonoSinglton<GameConfigMgr>.Instance.FindSpawnData(level4.SpawnDataUid).spawnList.Count;

        Assert.True(RunUntil(() => Player.currentSceneLevel == 5, 60));
        Assert.Equal(100 + minions * level4.RewardMoney, Player.GetMoney());
        Assert.Equal(5, Player.maxPassedSceneLevel);

        Assert.True(RunUntil(() => Top is UI_Reward, 60));
        UI_Reward chest = Screen<UI_Reward>("UI_Reward");
        Assert.True(OpenChest(chest, 20));
        Tap(chest.btnGet);
        Assert.True(RunUntil(() => Player.currentSceneLevel == 6 && BattleManager.Instance.isUnderSingleBattle, 10));
        Assert.IsType<UI_Main>(Top);
    }

    [Fact]
    public void LossStepsBackAndABossLossBlocksTheBoss()
    {
        Start(11, Weak);
        Assert.True(RunUntil(() => Player.currentSceneLevel == 11 && BattleManager.Instance.isUnderSingleBattle, 10));
        // The level before 11 is the boss level 10, so the loss keeps the player on 11.
        // The weak piece's loss takes about 56 to 61 seconds, as the random crits and double hits fall.
        Assert.True(RunUntil(() => !BattleManager.Instance.isUnderGroupBattle, 90));
        Assert.True(RunUntil(() => BattleManager.Instance.isUnderSingleBattle, 10));
        Assert.Equal(11, Player.currentSceneLevel);

        Start(10, Weak);
        Assert.True(RunUntil(() => Player.currentSceneLevel == 9, 60));
        Assert.Equal(10, Player.failedBossLevel);
    }

    [Fact]
    public void NextLevelStopsAtTheLastLevelAndAtABlockedBoss()
    {
        int last = MonoSinglton<GameConfigMgr>.Instance.MaxSceneLevel;
        Start(last, Strong);
        Game.NextSceneLevel();
        Assert.Equal(last, Player.currentSceneLevel);

        Player.currentSceneLevel = 29;
        Player.failedBossLevel = 30;
        Game.NextSceneLevel();
        Assert.Equal(29, Player.currentSceneLevel);
    }

    [Fact]
    public void BlockedBossIsRetriedFromTheLevelBar()
    {
        Start(29, Strong, () =>
        {
            Player.maxPassedSceneLevel = 30;
            Player.failedBossLevel = 30;
        });
        UI_LevelBar bar = Screen<UI_Main>("UI_Main").uiLevelBar;
        UI_LevelBar.LevelItem boss = bar.LevelItems.First(item => item.LevelID == 30);
        Assert.True(RunUntil(() => boss.challengeBossButton.gameObject.activeSelf && BattleManager.Instance.isUnderSingleBattle, 10));

        Tap(boss.challengeBossButton);
        Assert.Equal(-1, Player.failedBossLevel);
        Assert.True(RunUntil(() => Player.currentSceneLevel == 30 && BattleManager.Instance.isUnderSingleBattle, 20));
    }

    [Fact]
    public void BossLossAboveLevel25RevivesOncePerBattle()
    {
        Start(30, Weak);
        Assert.True(RunUntil(() => Top is UI_Reborn, 30));
        Assert.Equal(-1, Player.failedBossLevel);

        EngineHost.Run(0.5f);
        Tap(Screen<UI_Reborn>("UI_Reborn").rebornButton);
        CStatus hero = BattleManager.Instance.playerCtl.Status;
        Assert.True(RunUntil(() => Top is UI_Main && hero.GetCurrentHealth() == hero.GetHealth(), 5));

        // The second death in the same battle blocks the boss without another revive.
        Assert.True(RunUntil(() => Player.failedBossLevel == 30, 30));
        Assert.False(RunUntil(() => Top is UI_Reborn, 3));
    }

    [Fact]
    public void EveryThirdLossOpensTheDefeatPopupWithItsShortcuts()
    {
        // Losses on 28 and 27 step back; on 26 the boss level 25 behind keeps the player there.
        Start(28, Weak);
        Assert.True(RunUntil(() => Top is UI_DeathPop, 90));
        Assert.Equal(26, Player.currentSceneLevel);

        // Acupoints (level 21) and equipment (25) are open at 28, the challenge (30) is not.
        Transform grid = Screen<UI_DeathPop>("UI_DeathPop").GridLayoutGroup.transform;
        Assert.True(grid.GetChild(3).gameObject.activeSelf);
        Assert.False(grid.GetChild(5).gameObject.activeSelf);
        Tap(grid.GetChild(3).GetComponent<Button>());
        Assert.IsType<UI_Acupoints>(Top);
    }

    [Fact]
    public void BlockButtonParriesInABossFight()
    {
        Start(MonoSinglton<GameConfigMgr>.Instance.gameConfig.BlockingFunctionUnlockLevel + 1, Five("A,8"));
        UI_Main main = Screen<UI_Main>("UI_Main");
        Assert.True(RunUntil(() => main.BlockButton.gameObject.activeSelf, 5));

        DailyMissionManager missions = MonoSinglton<DailyMissionManager>.Instance;
        Assert.True(ParryUntil(main.BlockButton, () => missions.GetMissionCompleteCount(DailyMissionType.Block) > 0, 30));
    }

    [Fact]
    public void BlockingChallengeWinPaysOnceADay()
    {
        // Day numbers as the network time has set them; the day picks the challenge's enemy.
        Start(44, Five("A,12"), () =>
        {
            Player.maxPassedSceneLevel = MonoSinglton<GameConfigMgr>.Instance.gameConfig.BlockingModeUnlockLevel + 1;
            Player.dayOfYear = Game.GetFixSaveDataPart1().blockOpenDayOfYear = DateTime.Now.DayOfYear;
        });
        Tap(Screen<UI_Main>("UI_Main").DailyMissionButton);
        UI_DailyMission daily = Assert.IsType<UI_DailyMission>(Top);
        Tap(daily.blcokingButton);
        UI_BlockingMode challenge = Assert.IsType<UI_BlockingMode>(Top);

        Tap(challenge.battleButton);
        Assert.True(ParryUntil(challenge.blockButton, () => Top is UI_BlockingWin, 40));
        EngineHost.Run(0.5f);
        Tap(Screen<UI_BlockingWin>("UI_BlockingWin").getButton);
        Assert.Equal(100, Player.GetCoin());
        Assert.True(Game.GetFixSaveDataPart1().passBlockingLevel);
        Assert.Equal(GameManager.GameMode.SceneLevelMode, Game.gameMode);

        Assert.IsType<UI_DailyMission>(Top);
        Assert.False(EngineHost.Click(daily.blcokingButton.gameObject));
        daily.blcokingButton.onClick.Invoke();
        EngineHost.Frame();
        Assert.IsType<UI_DailyMission>(Top);
    }

    [Fact]
    public void PowerHintShowsTheNextBossPowerForFourSeconds()
    {
        Start(12, Weak);
        UI_Main main = Screen<UI_Main>("UI_Main");
        Tap(main.RefrencePowerButton, 1);
        Assert.True(main.RefrencePower.activeSelf);
        Assert.StartsWith("下个强敌推荐战力：", main.RefrencePower.GetComponentInChildren<Text>().text);
        EngineHost.Run(4);
        Assert.False(main.RefrencePower.activeSelf);
    }
}
