using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The acupoints job (J17) through the start's scene and the buttons' own listeners: meditation
/// skipped by ads, the reward paid when the orb arrives, and points opened for their bonuses.
/// Each test starts from a save of a player at level 30 past the tutorials, written by the game's
/// own save code.
/// </summary>
public class AcupointJobTests
{
    const string Acupoints = "UI/UI_Acupoints(Clone)/";

    static GameManager Game
    {
        get { return MonoSinglton<GameManager>.Instance; }
    }

    static GameManager.AdditionSaveData Addition
    {
        get { return Game.GetAdditionData(); }
    }

    static GameManager.AdditionSaveData SavedAddition
    {
        get { return Singlton<SaveDataMgr>.Instance.LoadPlayerData<GameManager.AdditionSaveData>(); }
    }

    static CControler Player
    {
        get { return BattleManager.Instance.playerCtl; }
    }

    /// <summary>
    /// Writes the save (level 30, tutorials and condition guides done, the acupoint power and the
    /// change), starts the game on it and opens the acupoints screen.
    /// </summary>
    static void Start(double power, Action change = null)
    {
        string save = TestGame.NewSave();
        TestGame.Build(save);
        GameManager.PlayerSaveData player = Game.GetPlayerData();
        player.opLoaded = 1;
        player.maxPassedSceneLevel = player.currentSceneLevel = 30;
        player.curGuideState = (int)GuideManager.GuideState.Max;
        player.canGetSignReward = false;
        player.equipSkills = new List<string> { "A,5", "Null", "Null", "Null", "Null" };
        Addition.conditionGuideState.AddRange(Enum.GetNames(typeof(GuideManager.ConditionGuideState)));
        Addition.acuPower = power;
        change?.Invoke();
        Game.Save();
        TestGame.Build(save);
        EngineHost.Run(1);
        Tap("UI/UI_Main(Clone)/AcupointsButton");
        Assert.IsType<UI_Acupoints>(TestGame.Top);
    }

    static void Tap(string path, float seconds = 0)
    {
        Assert.True(EngineHost.Click(EngineHost.FindPath(path)), path);
        EngineHost.Frame();
        EngineHost.Run(seconds);
    }

    [Fact]
    public void MeditationSkippedByAdsPaysWhenTheOrbArrivesAndOpensAPointForItsBonus()
    {
        Start(0);

        Tap(Acupoints + "DoGainPowerButton");
        Assert.True(SavedAddition.inGainAcuPower);
        Assert.Equal(1, SavedAddition.gainAcuPowerCount);
        Tap(Acupoints + "SkipPanel/SkipButton", 1.5f);
        Assert.Equal(0, Game.GetGainAcuRestTime());

        Tap(Acupoints + "GainButton");
        Assert.Equal(0, Addition.acuPower);
        EngineHost.Run(3);
        // 0.1 power a second for the full hour, the skipped time included.
        Assert.Equal(360, SavedAddition.acuPower);
        Assert.False(SavedAddition.inGainAcuPower);

        double battlePower = Player.Status.battlePower;
        Tap(Acupoints + "gainPointButton", 1);
        Assert.Equal(260, SavedAddition.acuPower);
        Assert.Equal(0, SavedAddition.playerAcupoints[0].unlockIndex);
        Assert.Equal(1.02f, Player.cAcupoint.GetTotalAtkAddtion(), 4);
        Assert.Equal(1.02f, Player.Status.acupoint_hp_addtion, 4);
        Assert.True(Player.Status.battlePower > battlePower);
    }

    [Fact]
    public void OpeningAPointWithoutEnoughPowerIsRefused()
    {
        Start(99);
        UI_Acupoints screen = (UI_Acupoints)TestGame.Top;
        // The screen hides the button while the power is short; its listener still refuses.
        screen.gainPointButton.onClick.Invoke();
        EngineHost.Frame();

        Assert.Equal(99, SavedAddition.acuPower);
        Assert.Empty(Addition.playerAcupoints);
        Assert.Equal(1, Player.cAcupoint.GetTotalAtkAddtion());
        Assert.Equal("真气不足，无法打通经脉", EngineHost.FindPath("UI/UI_Tips(Clone)/hint").GetComponent<Text>().text);
    }

    [Fact]
    public void TheLastPointOfASetCompletesItsEffect()
    {
        Start(250, () => Addition.playerAcupoints.Add(new PlayerAcupoint(1, 2)));
        Assert.Equal(1, Player.cAcupoint.GetAutoDurationMulti());

        Tap(Acupoints + "gainPointButton", 1);

        Assert.Equal(3, SavedAddition.playerAcupoints[0].unlockIndex);
        Assert.Equal(1.08f, Player.cAcupoint.GetTotalHpAddtion(), 4);
        Assert.Equal(2, Player.cAcupoint.GetAutoDurationMulti());
    }

    [Fact]
    public void MeditationIsRefusedOnceTheDailyCountIsUsed()
    {
        Start(0, () => Addition.gainAcuPowerCount = 8);
        UI_Acupoints screen = (UI_Acupoints)TestGame.Top;

        Assert.False(screen.DoGainPowerButton.interactable);
        screen.DoGainPowerButton.onClick.Invoke();
        EngineHost.Frame();

        Assert.False(Addition.inGainAcuPower);
        Assert.Equal(8, SavedAddition.gainAcuPowerCount);
    }
}
