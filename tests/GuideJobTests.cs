using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// The tutorials and the saving run through the start's scene and the guides' own buttons: a step
/// guide opens at its level once, a condition guide walks through its screen with saving held
/// back until it closes, and the three save files load back on the next start.
/// </summary>
public class GuideJobTests
{
    /// <summary>
    /// Writes the save (the level, the guide step, five pieces equipped, every condition guide done
    /// but the given one) and starts the game on it; the first second has run.
    /// </summary>
    static string Start(int level, GuideManager.GuideState step, string openGuide = null)
    {
        string save = BuildPrepared(level, () =>
        {
            Player.curGuideState = (int)step;
            Player.equipSkills = Five("A,8");
            Addition.conditionGuideState.Remove(openGuide);
        });
        EngineHost.Run(1);
        return save;
    }

    [Fact]
    public void AStepGuideOpensAtItsLevelOnceAndTheBattleGoesOnWhenItEnds()
    {
        string save = Start(7, GuideManager.GuideState.Guide4);
        Assert.IsType<UI_Guide4>(Top);
        Assert.False(BattleManager.Instance.isUnderGroupBattle);

        Tap("UI/UI_Guide4(Clone)/BuySkillButton(Clone)", 0.5f);
        Assert.IsType<UI_Main>(Top);
        Assert.Equal("B,1", Player.playerSkills[0]);
        Assert.Equal((int)GuideManager.GuideState.Guide6, SavedPlayer.curGuideState);
        Assert.True(RunUntil(() => BattleManager.Instance.isUnderGroupBattle, 5));

        // Back at the same level, the finished step does not open again.
        Restart(save);
        Assert.IsType<UI_Main>(Top);
        Assert.Null(Screen<UI_Guide4>("UI_Guide4"));
    }

    [Fact]
    public void TheAcupointGuideWalksThroughMeditationAndSavesOnlyWhenItCloses()
    {
        const string Guide = "UI/UI_OpenAcupointGuide(Clone)/";
        Start(24, GuideManager.GuideState.Max, "OpenAcupointGuide");
        Assert.IsType<UI_OpenAcupointGuide>(Top);

        Tap(Guide + "AcupointsButton(Clone)", 0.5f);
        Tap(Guide + "DoGainPowerButton(Clone)", 0.5f);
        Assert.True(Addition.inGainAcuPower);
        Assert.False(SavedAddition.inGainAcuPower);
        // One skip ends the meditation, so the guide's copy of the get button is shown.
        Tap(Guide + "SkipButton(Clone)", 1);
        Tap(Guide + "GainButton(Clone)", 4.5f);
        Tap(Guide + "gainPointButton(Clone)", 4.5f);
        Tap(Guide + "BackButton(Clone)", 0.5f);

        Assert.IsType<UI_Main>(Top);
        GameManager.AdditionSaveData saved = SavedAddition;
        Assert.Contains("OpenAcupointGuide", saved.conditionGuideState);
        Assert.Equal(0, saved.playerAcupoints[0].unlockIndex);
        Assert.False(saved.inGainAcuPower);
    }

    [Fact]
    public void TheThreeSaveFilesLoadBackOnTheNextStart()
    {
        string save = Start(24, GuideManager.GuideState.Max);
        Player.AddMoney(1234.5);
        Player.stepId = 3;
        Addition.acuPower = 77;
        Game.GetFixSaveDataPart1().freeTreasureCache["Treasure_Box"] = 2;
        Game.GetFixSaveDataPart1().BgmMute = true;
        Game.Save();
        Singlton<SaveDataMgr>.Instance.SavePlayerData(Game.GetFixSaveDataPart1());
        double money = Player.GetMoney();

        // The loaded values, before any frame runs.
        EngineHost.Quit();
        Build(save);
        Assert.Equal(money, Player.GetMoney());
        Assert.Equal(3, Player.stepId);
        Assert.Equal(77.0, Addition.acuPower);
        Assert.Equal(2, Game.GetFixSaveDataPart1().freeTreasureCache["Treasure_Box"]);
        Assert.True(Game.GetFixSaveDataPart1().BgmMute);
    }
}
