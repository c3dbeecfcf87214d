/*
 * Drives the game through its real buttons and frames, then checks reward effects on money, coin,
 * materials and saved counters. Each test calls Start, which has TestGame.BuildPrepared write a
 * level 30 save with buy level 20 and five level 5 A pieces, rebuilds the scene on it and runs one
 * second. Tests then change config or player data through the live singletons. Expected amounts
 * come from the same config values the game reads, so they follow config changes. Where payment
 * arrives after an ad, a popup or an animation, RunUntil polls the condition frame by frame up to
 * a game-second cap.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// The reward jobs run through the start's scene and the buttons' own listeners: the ginseng box,
/// offline earnings, a boss chest, the daily reset by the network time with the sign-in, the daily
/// missions with an activity chest, the sound switches and the shop. Each test starts from a save
/// of a player at level 30 past the tutorials, written by the game's own save code.
/// </summary>
public class RewardJobTests
{
    /// <summary>
    /// Returns the live config object from the singleton on each access, so assignments made in a
    /// test change what the running game reads.
    /// </summary>
    static GameConfig Config
    {
        get { return MonoSinglton<GameConfigMgr>.Instance.gameConfig; }
    }

    /// <summary>
    /// Writes the save (level 30, five level 5 pieces equipped, buy level 20, then the change) and
    /// starts the game on it; the first second has run.
    /// </summary>
    static string Start(Action change = null, bool networkTime = false)
    {
        // The change runs inside BuildPrepared after its defaults (level, guides, sign-in) and
        // before the save is written, so it can override them; networkTime applies only to the
        // build that loads the save.
        string save = BuildPrepared(30, () =>
        {
            Player.buyLevel = 20;
            Player.equipSkills = Five("A,5");
            change?.Invoke();
        }, networkTime);
        // One second of frames lets the start's timers and popups begin before any test looks at
        // Top.
        EngineHost.Run(1);
        return save;
    }

    [Fact]
    public void GinsengBoxPaysFreeFirstThenByAd()
    {
        Start();
        // Equal minimum and maximum leave no random spread in the box's wait; the reset on the
        // next line comes after the assignment so it reads the new values.
        Config.RandomMoneyMinTime = Config.RandomMoneyMaxTime = 5;
        Game.ResetRandomMoney();
        // The payout scales with buy level: with a ratio of 50, for example, buy level 20 gives
        // 1000 per box.
        double addMoney = Player.buyLevel * Config.RandomMoneyRatio;
        UI_Main main = Screen<UI_Main>("UI_Main");

        Assert.True(RunUntil(() => Game.hasRandomMoney, 10));
        Tap(main.RandomMoneyButton);
        UI_RandomMoney box = Assert.IsType<UI_RandomMoney>(Top);
        double money = Player.GetMoney();
        // Equality with no wait means the free path pays within the tap's own frame.
        Tap(box.freeGetButton);
        Assert.Equal(money + addMoney, Player.GetMoney());
        Assert.False(Player.isFirstRandomMoneyBox);
        Assert.False(Game.hasRandomMoney);

        Assert.True(RunUntil(() => Game.hasRandomMoney, 10));
        Tap(main.RandomMoneyButton);
        // The same box instance is reused; once isFirstRandomMoneyBox is false, the free button
        // stays hidden and only the ad path remains.
        Assert.False(box.freeGetButton.gameObject.activeSelf);
        money = Player.GetMoney();
        Tap(box.getButton);
        // The lower bound waits for the ad's payment, and the upper bound below two payouts shows
        // it paid once.
        Assert.True(RunUntil(() => Player.GetMoney() >= money + addMoney, 5));
        Assert.True(Player.GetMoney() < money + 2 * addMoney);
    }

    [Fact]
    public void OfflineHourPaysOnStartAndDoubleByAd()
    {
        Start(() => Player.lastOfflineTime = SecondsAgo(3600));
        // An hour away at buy level 20 pays buyLevel × OfflineMoneyRatio × 3600, and the double
        // button is expected to pay twice that.
        double offline = Player.buyLevel * Config.OfflineMoneyRatio * 3600;
        Assert.True(RunUntil(() => Top is UI_OffLine, 3));
        UI_OffLine popup = (UI_OffLine)Top;
        double money = Player.GetMoney();

        // The double button goes through an ad, so the payment is awaited by the return to the
        // main screen.
        Tap(popup.doubleGetButton);
        Assert.True(RunUntil(() => Top is UI_Main, 5));
        // The hour was written before the two starts, so a few seconds more may count.
        Assert.InRange(Player.GetMoney() - money, 2 * offline, 2 * offline * 1.002);
    }

    [Fact]
    public void OfflineTimeBelowTheMinimumPaysNothingAndAboveTheMaximumIsCapped()
    {
        Start();
        // Ten seconds under the minimum is expected to pay exactly zero.
        Player.lastOfflineTime = SecondsAgo(Config.offlineMinTime - 10);
        Assert.Equal(0, Game.CalculateOfflineMoney());
        // Twice the maximum is expected to pay only offlineMaxTime seconds' worth; precision 0
        // rounds both values to whole numbers before comparing.
        Player.lastOfflineTime = SecondsAgo(Config.offlineMaxTime * 2.0);
        Assert.Equal(Player.buyLevel * Config.OfflineMoneyRatio * Config.offlineMaxTime, Game.CalculateOfflineMoney(), 0);
    }

    [Fact]
    public void BossChestPaysItsDrawsAndStartsTheNextLevel()
    {
        Start(() =>
        {
            // Level 35 with level 20 pieces is expected to end in the boss chest within 30
            // seconds; the chest's config is looked up as BossBox_3.
            Player.currentSceneLevel = Player.maxPassedSceneLevel = 35;
            Player.equipSkills = Five("A,20");
        });
        AwardConfig chest = MonoSinglton<GameConfigMgr>.Instance.FindAwardConfig("BossBox_3");
        int buyMat = Player.buyMat;
        // Counts are taken before the chest so the deltas can be matched to the chest's buyMat and
        // slab.
        int iron = Addition.equipMat;

        Assert.True(RunUntil(() => Top is UI_Reward, 30));
        UI_Reward reward = (UI_Reward)Top;
        // OpenChest keeps tapping the window until the result page shows; the collect button is
        // tapped only after that.
        Assert.True(OpenChest(reward, 30));
        Tap(reward.btnGet);

        Assert.Equal(buyMat + chest.buyMat, Player.buyMat);
        Assert.Equal(iron + chest.slab, Addition.equipMat);
        // Collecting the chest is expected to start the next level within two seconds.
        Assert.True(RunUntil(() => Player.currentSceneLevel == 36, 2));
        Assert.IsType<UI_Main>(Top);
    }

    [Fact]
    public void TheAdsExtraDrawsOfDifferentKindsKeepTheirOwnCards()
    {
        Start(() =>
        {
            Player.currentSceneLevel = Player.maxPassedSceneLevel = 35;
            Player.equipSkills = Five("A,20");
        });
        // The boss chest's pool cut to its sword and its shoe blueprint, which both carry group A
        // and star 0.
        AwardConfig chest = MonoSinglton<GameConfigMgr>.Instance.FindAwardConfig("BossBox_3");
        // The filtered list is assigned back onto the shared config object, so the chest drawn
        // later in the battle draws only from the kept entries.
        chest.Lottery = chest.Lottery.Where(entry => entry.RewardType == RewardType.Equip || entry.EquipmentType == EquipmentData.EquipmentTpye.Shoe).ToList();

        Assert.True(RunUntil(() => Top is UI_Reward, 30));
        UI_Reward reward = (UI_Reward)Top;
        Assert.True(OpenChest(reward, 30));
        // Cards already shown before the ad; the range from this index covers only the cards the
        // extra draws add.
        int cards = reward.RewardGroup.childCount;
        // Two seconds after the tap let the ad and its draws finish.
        Tap(reward.btnGetOther, 2);
        string[] extra = Enumerable.Range(cards, reward.RewardGroup.childCount - cards)
            .Select(i => reward.RewardGroup.GetChild(i).GetComponent<UI_Reward_Item>())
            .Select(card => card.rewardName.text + " " + card.rewardNum.text).ToArray();
        // Two separate cards of count 1 show that the sword and the blueprint were not folded into
        // one card.
        Assert.Equal(new[] { "良品鞋履图纸 x 1", "良品青锋剑 x 1" }, extra);
    }

    [Fact]
    public void NewDaySignInPaysTheDayOnce()
    {
        // The expected network time is UTC plus eight hours; Math.Max keeps the stale day from
        // going negative, so on January 1 it gives 1 − 2 → 0.
        DateTime serverNow = DateTime.UtcNow.AddHours(8);
        Start(() =>
        {
            Player.dayOfYear = Math.Max(serverNow.DayOfYear - 2, 0);
            // A nonzero counter shows that the daily reset zeroes it.
            Addition.gainAcuPowerCount = 3;
        }, networkTime: true);
        Assert.True(RunUntil(() => Top is UI_SignIn, 10));
        // The network time from the local server has reset the day of the older save.
        DateTime updated = DayRewardManager.Instance.updatedNow;
        // The window of −5 to 60 seconds covers the delay between taking serverNow and the time
        // server's reply during start-up.
        Assert.InRange((updated - serverNow).TotalSeconds, -5, 60);
        Assert.Equal(updated.DayOfYear, Player.dayOfYear);
        Assert.True(Player.canGetSignReward);
        Assert.Equal(0, Addition.gainAcuPowerCount);
        // One more frame lets the sign-in screen settle before it is read from Top.
        EngineHost.Frame();
        UI_SignIn signIn = (UI_SignIn)Top;
        double coin = Player.GetCoin();

        // The first claim pays the first entry of rewardInfos and records day 1.
        Tap(signIn.getButton);
        Assert.Equal(coin + Config.rewardInfos[0].rewardCount, Player.GetCoin());
        Assert.Equal(1, Player.getSignRewardDay);

        // A claimed day is not paid again.
        signIn.getButton.onClick.Invoke();
        // Invoking onClick directly skips the button's interactable state, so this checks that the
        // listener itself refuses a second payment.
        Assert.Equal(coin + Config.rewardInfos[0].rewardCount, Player.GetCoin());
        Assert.Equal(1, Player.getSignRewardDay);
    }

    [Fact]
    public void PassedLevelsFinishAMissionWhosePointsOpenTheFirstActivityChest()
    {
        Start(() =>
        {
            Player.currentSceneLevel = Player.maxPassedSceneLevel = 28;
            Player.equipSkills = Five("A,20");
            // The mission list is indexed by the enum value minus one; a count of 4 means that one
            // more passed level is expected to finish the mission.
            Game.GetFixSaveDataPart1().dailyMissionDatas[(int)DailyMissionType.PassLevel - 1].completeCounter = 4;
        });
        Assert.True(RunUntil(() => Player.maxPassedSceneLevel > 28, 30));
        Tap(Screen<UI_Main>("UI_Main").DailyMissionButton);
        UI_DailyMission daily = Screen<UI_DailyMission>("UI_DailyMission");
        UI_DailyMissionInfo row = daily.ui_DailyMissionInfoList.First(info => info.dailyMissionType == DailyMissionType.PassLevel);

        Tap(row.GetButton);
        GameManager.FixSaveDataPart1 fix = Game.GetFixSaveDataPart1();
        // Claiming the mission adds its points to dailyActiveCount; 20 is the expected total from
        // zero.
        Assert.True(RunUntil(() => fix.dailyActiveCount == 20, 5));
        // A claimed mission is not paid again.
        Assert.False(MonoSinglton<DailyMissionManager>.Instance.GetDailyMissionReward(DailyMissionType.PassLevel));
        Assert.Equal(20, fix.dailyActiveCount);
        // Reopened, the screen refreshes the claimed row too.
        Tap(daily.backButton);
        Tap(Screen<UI_Main>("UI_Main").DailyMissionButton);
        // The row kept from the first opening is checked, so the refresh must update existing
        // rows, not only new ones.
        Assert.Equal(UI_DailyMissionInfo.State.Got, row.state);

        double coin = Player.GetCoin();
        Tap(daily.activeRewards[0]);
        // The double claim is expected both to start the double-attack boost and to pay the first
        // activity chest's coins, and to record index 0 as claimed.
        Tap(daily.ui_ActiveReward.DoubleGetButton);
        Assert.True(Game.GetDoubleAttackRestTime() > 0);
        Assert.Equal(coin + MonoSinglton<GameConfigMgr>.Instance.activeRewardTable.activeRewards[0].count, Player.GetCoin());
        Assert.Contains(0, fix.dailyActiveReward);
    }

    [Fact]
    public void SoundSwitchesAreSavedAndAppliedAtTheNextStart()
    {
        string save = Start();
        Tap(Screen<UI_Main>("UI_Main").DailyMissionButton);
        UI_DailyMission daily = Screen<UI_DailyMission>("UI_DailyMission");
        // Sound is toggled once to mute; BGM is toggled twice and so ends unmuted, which checks
        // that the toggle flips back.
        Tap(daily.SoundSwitch);
        Tap(daily.BgmSwitch);
        Tap(daily.BgmSwitch);

        // Building on the same folder reloads the save, so the asserts check both the stored flags
        // and their effect on SoundMgr.
        Build(save);
        Assert.True(Game.GetFixSaveDataPart1().SoundMute);
        Assert.False(Game.GetFixSaveDataPart1().BgmMute);
        Assert.True(MonoSinglton<SoundMgr>.Instance.isSoundMute);
        Assert.False(MonoSinglton<SoundMgr>.Instance.isBgmMute);
    }

    [Fact]
    public void ShopCoinBoxPaysByAdAndTheFreeEquipmentSlotGivesItsPiece()
    {
        // RefreshFreeEquip runs inside the change so the free-equipment slots are filled in the
        // save before the shop opens.
        Start(() => Game.RefreshFreeEquip());
        Tap(Screen<UI_Main>("UI_Main").ShopButton);
        UI_Treasure shop = Assert.IsType<UI_Treasure>(Top);
        TreasureInfo coinBox = shop.transform.Find("BG/Scroll/Viewport/Content/CoinBox").GetComponent<TreasureInfo>();
        double coin = Player.GetCoin();

        Tap(coinBox.btnBuy);
        Assert.True(RunUntil(() => Player.GetCoin() > coin, 5));
        Assert.Equal(coin + coinBox.treasureData.awardCount, Player.GetCoin());
        // BoxAdCount is keyed by boxId and counts the ads watched for that box.
        Assert.Equal(1, Player.BoxAdCount[coinBox.treasureData.boxId]);
        // The next ad waits for the box's interval.
        Assert.False(coinBox.btnBuy.interactable);

        // Tapping the first free slot's ad button is expected to add one piece and then hide that
        // button.
        UI_Reward_Treasure slot = shop.FreeEquipGroup.GetComponentsInChildren<UI_Reward_Treasure>()[0];
        int pieces = Addition.newShortageEquipments.Count;
        Tap(slot.ADGet);
        Assert.True(RunUntil(() => Addition.newShortageEquipments.Count == pieces + 1, 5));
        Assert.False(slot.ADGet.gameObject.activeSelf);
    }

    [Fact]
    public void ShopBoxPastItsDailyCountRefuses()
    {
        Start(() =>
        {
            TreasureData coinData = Config.TreasureDatas.First(data => data.earnGem);
            // Setting the count to the box's own adCount puts it at its daily limit before the
            // game starts.
            Player.BoxAdCount[coinData.boxId] = coinData.adCount;
        });
        Tap(Screen<UI_Main>("UI_Main").ShopButton);
        TreasureInfo coinBox = Top.GetComponentsInChildren<TreasureInfo>().First(info => info.treasureData.earnGem);
        double coin = Player.GetCoin();

        // Click returns false for a refused tap, which Tap would fail on, so EngineHost is called
        // directly.
        Assert.False(EngineHost.Click(coinBox.btnBuy.gameObject));
        // Two seconds give any delayed payment time to land; money and count must both stay
        // unchanged.
        EngineHost.Run(2);
        Assert.Equal(coin, Player.GetCoin());
        Assert.Equal(coinBox.treasureData.adCount, Player.BoxAdCount[coinBox.treasureData.boxId]);
    }
}
