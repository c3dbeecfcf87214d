using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

/// <summary>
/// The challenge jobs run through the start's scene and the buttons' own listeners (the
/// inspector-wired ones as persistent listeners of the view files): a stage won, lost and left,
/// the map chest, and the AFK run. Each test starts from a save written by the game's own save
/// code: tutorials and condition guides done, three pieces equipped, every skill group at star
/// level 3.
/// </summary>
public class ChallengeJobTests
{
    static List<int> Results
    {
        get { return Addition.challengeResult; }
    }

    /// <summary>
    /// Writes the save (the given level and challenge results), starts the game on it and opens
    /// the challenge screen with UI_Main.ChallengeButton.
    /// </summary>
    static UI_ChallengeManager Open(int level, int[] results)
    {
        BuildPrepared(level, () =>
        {
            Player.equipSkills = new List<string> { "A,8", "B,8", "C,8", "Null", "Null" };
            foreach (SkillGroup group in Player.playerSkillGroups)
                group.skillStarLevel = new List<int> { 3, 3, 3, 3 };
            Addition.challengeResult = new List<int>(results);
        });
        // The challenge opens only while a level battle runs.
        Assert.True(RunUntil(() => MonoSinglton<BattleManager>.Instance.isUnderGroupBattle, 10));
        Tap(Screen<UI_Main>("UI_Main").ChallengeButton, 1);
        return Assert.IsType<UI_ChallengeManager>(Top);
    }

    static Button Stage(UI_ChallengeManager manager, int index)
    {
        return manager.ChallengeGroup.GetChild(index).GetComponent<Button>();
    }

    /// <summary>
    /// Starts the current stage from the swap panel's challenge button, puts the first three
    /// skills on the equip slots and taps BtnBattle.
    /// </summary>
    static UI_ChallengeMode Fight(UI_ChallengeManager manager)
    {
        Tap(manager.ui_ChallengeSwap.challengeButton);
        UI_ChallengeMode mode = Assert.IsType<UI_ChallengeMode>(Top);
        for (int i = 0; i < 3; i++)
        {
            EngineHost.Drag(mode.ui_Shortage.shortageSkills[2 * i].gameObject, mode.ui_Equipement.equipSlots[i].gameObject);
            EngineHost.Run(0.5f);
        }
        Tap(mode.BtnBattle);
        return mode;
    }

    [Fact]
    public void AWonStageGrantsItsRewardsAndUnlocksTheNext()
    {
        UI_ChallengeManager manager = Open(35, new int[0]);
        Tap(Stage(manager, 1));
        Assert.False(manager.ChallengePop.activeSelf);
        Tap(Stage(manager, 0));
        Assert.True(manager.ChallengePop.activeSelf);
        Tap(manager.ChallengePop.transform.Find("CloseButton"));
        Assert.False(manager.ChallengePop.activeSelf);
        int iron = Addition.equipMat;

        Fight(manager);
        Assert.True(RunUntil(() => Top is UI_ChallengeWin, 120));
        // Stage 1 of the first map: Weapon#White#1 and 10 iron, granted on display.
        Assert.Equal(iron + 10, Addition.equipMat);
        Assert.Equal(1, Singlton<BlueprintManager>.Instance.GetBlueprintCount(EquipmentData.EquipmentTpye.Weapon, QualityLevel.White));
        Tap(((UI_ChallengeWin)Top).BtnGet, 1);

        Assert.Same(manager, Top);
        Assert.Equal(1, Results[0]);
        Tap(Stage(manager, 1));
        Assert.True(manager.ChallengePop.activeSelf);
    }

    [Fact]
    public void LeavingABattleLosesAndBackReturnsToTheLevels()
    {
        UI_ChallengeManager manager = Open(35, new int[0]);
        UI_ChallengeMode mode = Fight(manager);
        EngineHost.Run(2);
        Tap(mode.BtnBack);
        UI_ChallengeLose lose = Assert.IsType<UI_ChallengeLose>(Top);

        Tap(lose.transform.Find("BackButton"));
        Assert.Same(manager, Top);
        Assert.False(Screen<UI_ChallengeMode>("UI_ChallengeMode").gameObject.activeSelf);
        Assert.Equal(0, Results[0]);

        Tap(manager.transform.Find("BackButton"));
        Assert.Equal(GameManager.GameMode.SceneLevelMode, Game.gameMode);
        Assert.IsType<UI_Main>(Top);
    }

    [Fact]
    public void TheMapChestPaysAndTheNextMapOpens()
    {
        UI_ChallengeManager manager = Open(45, new[] { 5 });
        int iron = Addition.equipMat;
        Tap(Stage(manager, 5));
        UI_Reward reward = Assert.IsType<UI_Reward>(Top);
        Assert.True(OpenChest(reward, 30));
        Tap(reward.btnGet, 1);

        Assert.Equal(iron + 30, Addition.equipMat);
        Assert.Equal(6, Results[0]);
        Assert.Equal(1, manager.CurMapIndex);
    }

    [Fact]
    public void ALockedMapCannotBeChosen()
    {
        UI_ChallengeManager manager = Open(45, new[] { 0 });
        // The AFK run is locked too, and with no run there is nothing to claim.
        Assert.False(EngineHost.Click(manager.ui_ChallengeSwap.GetButton.gameObject));
        ChalllengeMapItem[] maps = manager.MapGroup.GetComponentsInChildren<ChalllengeMapItem>(true);
        // The second map's level is reached but the first map is not done; the third needs level 50.
        Tap(maps[1].MapButton);
        Tap(maps[2].MapButton);
        Assert.Equal(0, manager.CurMapIndex);

        Results[0] = 6;
        Tap(maps[1].MapButton);
        Assert.Equal(1, manager.CurMapIndex);
    }

    [Fact]
    public void AnAfkRunPaysAfterItsTimeDoubledByAd()
    {
        UI_ChallengeManager manager = Open(45, new[] { 6 });
        UI_ChallengeSwap swap = manager.ui_ChallengeSwap;
        Tap(swap.timeSelBtns[1]);
        Tap(swap.SwapButton);
        Assert.True(Addition.inChallengeSwap);
        Assert.False(EngineHost.Click(swap.GetButton.gameObject));
        Assert.Null(Singlton<ChallengeSwapManager>.Instance.EndSwap());

        // Two hours (the second time set) have passed: the first map gives 10 iron an hour, and a
        // drop rate of 1 always adds a blueprint.
        foreach (ChallengeAsset.BlueprintDrop drop in MonoSinglton<GameConfigMgr>.Instance.gameConfig.ChallengeAsset.blueprintDrops)
            drop.dropRate = 1;
        Addition.challengeSwapTime = SecondsAgo(7201);
        EngineHost.Run(1);
        int iron = Addition.equipMat;
        Tap(swap.GetButton);
        Tap(swap.doubleButton, 2);

        Assert.Equal(iron + 40, Addition.equipMat);
        Assert.False(Addition.inChallengeSwap);
        Assert.Equal("40", Assert.IsType<UI_SwapResult>(Top).IronNum.text);
        Assert.Single(Addition.blueprints);
    }
}
