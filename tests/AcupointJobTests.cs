using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// The acupoints job through the start's scene and the buttons' own listeners: meditation
/// skipped by ads, the reward paid when the orb arrives, and points opened for their bonuses.
/// Each test starts from a save of a player at level 30 past the tutorials, written by the game's
/// own save code.
/// </summary>
public class AcupointJobTests
{
    const string Acupoints = "UI/UI_Acupoints(Clone)/";

    static CControler Hero
    {
        get { return BattleManager.Instance.playerCtl; }
    }

    /// <summary>
    /// Writes the save (level 30, one piece equipped, the acupoint power and the change), starts
    /// the game on it and opens the acupoints screen.
    /// </summary>
    static void Start(double power, Action change = null)
    {
        BuildPrepared(30, () =>
        {
            Player.equipSkills = new List<string> { "A,5", "Null", "Null", "Null", "Null" };
            Addition.acuPower = power;
            change?.Invoke();
        });
        EngineHost.Run(1);
        Tap("UI/UI_Main(Clone)/AcupointsButton");
        Assert.IsType<UI_Acupoints>(Top);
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

        double battlePower = Hero.Status.battlePower;
        Tap(Acupoints + "gainPointButton", 1);
        Assert.Equal(260, SavedAddition.acuPower);
        Assert.Equal(0, SavedAddition.playerAcupoints[0].unlockIndex);
        Assert.Equal(1.02f, Hero.cAcupoint.GetTotalAtkAddtion(), 4);
        Assert.Equal(1.02f, Hero.Status.acupoint_hp_addtion, 4);
        Assert.True(Hero.Status.battlePower > battlePower);
    }

    [Fact]
    public void OpeningAPointWithoutEnoughPowerIsRefused()
    {
        Start(99);
        UI_Acupoints screen = (UI_Acupoints)Top;
        // The screen hides the button while the power is short; its listener still refuses.
        screen.gainPointButton.onClick.Invoke();
        EngineHost.Frame();

        Assert.Equal(99, SavedAddition.acuPower);
        Assert.Empty(Addition.playerAcupoints);
        Assert.Equal(1, Hero.cAcupoint.GetTotalAtkAddtion());
        Assert.Equal("真气不足，无法打通经脉", Tip);
    }

    [Fact]
    public void TheLastPointOfASetCompletesItsEffect()
    {
        Start(250, () => Addition.playerAcupoints.Add(new PlayerAcupoint(1, 2)));
        Assert.Equal(1, Hero.cAcupoint.GetAutoDurationMulti());

        Tap(Acupoints + "gainPointButton", 1);

        Assert.Equal(3, SavedAddition.playerAcupoints[0].unlockIndex);
        Assert.Equal(1.08f, Hero.cAcupoint.GetTotalHpAddtion(), 4);
        Assert.Equal(2, Hero.cAcupoint.GetAutoDurationMulti());
    }

    [Fact]
    public void MeditationIsRefusedOnceTheDailyCountIsUsed()
    {
        // The last set (阴跷脉) is open, which halves the daily count to 4.
        Start(0, () => { Addition.gainAcuPowerCount = 4; Addition.playerAcupoints.Add(new PlayerAcupoint(7, 3)); });
        UI_Acupoints screen = (UI_Acupoints)Top;

        Assert.False(screen.DoGainPowerButton.interactable);
        screen.DoGainPowerButton.onClick.Invoke();
        EngineHost.Frame();

        Assert.False(Addition.inGainAcuPower);
        Assert.Equal(4, SavedAddition.gainAcuPowerCount);
        Assert.False(Screen<UI_Main>("UI_Main").AcupointRedPoint.activeSelf);
    }
}
