using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The outside services as the game meets them: a rewarded ad pays through the callback the game
/// set and counts as a watched ad; the network time from the local server sets DayRewardManager's
/// clock and resets the day on a save from an earlier day.
/// </summary>
public class ServiceTests
{
    [Fact]
    public void RewardedAdPaysThroughTheGameCallbackAndCountsTheAd()
    {
        TestGame.Build(TestGame.NewSave());
        GameManager game = MonoSinglton<GameManager>.Instance;
        game.GetPlayerData().opLoaded = 1;
        EngineHost.Run(0.1f);
        UI_Main main = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
        int ads = game.GetAdditionData().watchAdCount;
        Assert.True(game.GetAutoMergeRestTime() < 0.5f);

        // The button's own handler (it is hidden on the first levels while the guide runs).
        main.AutoMergeButton.onClick.Invoke();
        Assert.True(GDTAD.playing);
        EngineHost.Run(2);

        Assert.False(GDTAD.playing);
        Assert.Equal(ads + 1, game.GetAdditionData().watchAdCount);
        Assert.True(game.GetAutoMergeRestTime() > 0.5f);
    }

    [Fact]
    public void NetworkTimeFromTheLocalServerResetsTheDayOfAnOlderSave()
    {
        TestGame.Build(TestGame.NewSave(), true);
        GameManager game = MonoSinglton<GameManager>.Instance;
        DateTime serverNow = DateTime.UtcNow.AddHours(8);
        game.GetPlayerData().dayOfYear = Math.Max(serverNow.DayOfYear - 2, 0);
        game.GetPlayerData().canGetSignReward = false;
        game.GetAdditionData().gainAcuPowerCount = 3;

        Assert.True(TestGame.RunUntil(() => DayRewardManager.Instance.GetDayRewrd() >= 0, 10));

        DateTime updated = DayRewardManager.Instance.updatedNow;
        Assert.InRange((updated - serverNow).TotalSeconds, -5, 60);
        Assert.Equal(updated.DayOfYear, game.GetPlayerData().dayOfYear);
        Assert.True(game.GetPlayerData().canGetSignReward);
        Assert.Equal(0, game.GetAdditionData().gainAcuPowerCount);
    }
}
