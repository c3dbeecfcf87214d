/*
 * Drives the skill pieces on the main screen with taps and drags, then checks both the live player
 * data and what the save holds. Start writes a level 24 save through BuildPrepared: its change
 * empties the money to the given amount and replaces the storage and equip lists before the
 * caller's change runs, then one second runs and the main screen must be on top. Pieces are
 * "group,level" strings and empty slots are "Null", which Slots builds. Many checks read
 * SavedPlayer, which loads the save file, so they confirm each action was saved and not only
 * applied in memory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// The skill jobs run through the start's scene and the buttons' own listeners: buying, merging,
/// equipping and selling pieces, auto-merge by a rewarded ad, the skill book, the buy level, the
/// timed boosts and the insight box. Each test starts from a prepared save of a player past the
/// tutorials.
/// </summary>
public class SkillJobTests
{
    /// <summary>
    /// Paths follow the scene hierarchy; storage and equip slots are children named by their index,
    /// each holding the piece's object.
    /// </summary>
    const string Main = "UI/UI_Main(Clone)/";
    const string Storage = Main + "storageSkillGroup/";
    const string Equip = Main + "equipSkillGroup/";

    /// <summary>
    /// Writes the save (level 24, the given money, storage and equip bar, then the change) and
    /// starts the game on it at the main screen.
    /// </summary>
    static string Start(double money, string[] storage, string[] equip, Action<GameManager.PlayerSaveData> change = null)
    {
        string save = BuildPrepared(24, () =>
        {
            // Subtracting the whole balance brings money to zero, so after AddMoney it equals the
            // argument whatever a new save starts with.
            Player.SubMoney(Player.GetMoney());
            Player.AddMoney(money);
            // Copying into new lists keeps the caller's arrays apart from the game's data; a later
            // test compares its own array with the list after the buy attempt.
            Player.playerSkills = new List<string>(storage);
            Player.equipSkills = new List<string>(equip);
            change?.Invoke(Player);
        });
        EngineHost.Run(1);
        Assert.IsType<UI_Main>(Top);
        return save;
    }

    /// <summary>
    /// Slots(3, "A,1") gives ["A,1", "Null", "Null"]; pieces beyond count are dropped.
    /// </summary>
    static string[] Slots(int count, params string[] pieces)
    {
        string[] slots = new string[count];
        for (int i = 0; i < count; i++)
            slots[i] = i < pieces.Length ? pieces[i] : "Null";
        return slots;
    }

    static void Drag(string from, string to)
    {
        // Both paths are resolved when called; two seconds then let the drop's merge, move or sale
        // and its save finish.
        EngineHost.Drag(EngineHost.FindPath(from), EngineHost.FindPath(to));
        EngineHost.Run(2);
    }

    [Fact]
    public void BuyingPaysTheTableCostAndPutsAPieceInTheFirstEmptySlot()
    {
        Start(1000, Slots(10, "A,1"), Slots(5));

        Tap(Main + "BuySkillButton");

        // Buy level 1 costs 10: 1000 → 990. Slot 0 already held A,1, so the bought piece lands in
        // slot 1 and slot 2 stays empty.
        Assert.Equal(990, Player.GetMoney());
        Assert.Equal("A,1", Player.playerSkills[0]);
        Assert.NotEqual("Null", SavedPlayer.playerSkills[1]);
        Assert.Equal("Null", SavedPlayer.playerSkills[2]);
    }

    [Fact]
    public void BuyingWithTooLittleMoneyOrAFullStorageIsRefused()
    {
        // 5 money is below the cost of 10, so nothing is bought or spent.
        Start(5, Slots(10), Slots(5));
        Tap(Main + "BuySkillButton");
        Assert.Equal(5, Player.GetMoney());
        Assert.All(Player.playerSkills, piece => Assert.Equal("Null", piece));

        string[] full = Slots(10, "A,1", "A,2", "A,3", "A,4", "A,5", "A,6", "A,7", "A,8", "A,9", "A,10");
        // A second Start in the same test writes and builds a fresh save, with all ten storage
        // slots filled.
        Start(1000, full, Slots(5));
        Tap(Main + "BuySkillButton");
        Assert.Equal(1000, Player.GetMoney());
        Assert.Equal(full, Player.playerSkills);
    }

    [Fact]
    public void DraggingMergesEqualPiecesAndMovesThemToTheEquipBarAndBack()
    {
        Start(1000, Slots(10, "A,1", "A,1"), Slots(5));

        // Equal pieces merge into the target slot at one level higher and empty the source: two
        // A,1 give a single A,2.
        Drag(Storage + "1/SkillA11", Storage + "0/SkillA11");
        Assert.Equal(Slots(10, "A,2"), SavedPlayer.playerSkills);

        Drag(Storage + "0/SkillA11", Equip + "2");
        Assert.Equal(Slots(10), SavedPlayer.playerSkills);
        Assert.Equal("A,2", SavedPlayer.equipSkills[2]);

        Drag(Equip + "2/SkillA11", Storage + "5");
        Assert.Equal("A,2", SavedPlayer.playerSkills[5]);
        Assert.Equal(Slots(5), SavedPlayer.equipSkills);
    }

    [Fact]
    public void PiecesOfDifferentKindsOrLevelsDoNotMerge()
    {
        Start(1000, Slots(10, "A,1", "B,1", "A,2"), Slots(5));

        // Different groups swap places instead of merging.
        Drag(Storage + "1/SkillB11", Storage + "0/SkillA11");
        Assert.Equal(Slots(10, "B,1", "A,1", "A,2"), SavedPlayer.playerSkills);

        // Equal groups at different levels also only swap.
        Drag(Storage + "2/SkillA11", Storage + "1/SkillA11");
        Assert.Equal(Slots(10, "B,1", "A,2", "A,1"), SavedPlayer.playerSkills);
    }

    [Fact]
    public void SellingOnTheTrashCanPaysByThePieceLevelAndAsksFirstForHighLevels()
    {
        Start(1000, Slots(10, "A,3", "A,4"), Slots(5));

        // Half the buy cost of buy level 1 (10), doubled for each level above it: 20 for A3.
        Drag(Storage + "0/SkillA11", Main + "TrashCan");
        // A3 sells for 5 × 2 × 2 = 20, so 1000 → 1020.
        Assert.Equal(1020, Player.GetMoney());
        Assert.Equal("Null", SavedPlayer.playerSkills[0]);

        // A4 is expected to ask for confirmation before selling; it pays 5 × 2³ = 40, so 1020 →
        // 1060.
        Drag(Storage + "1/SkillA11", Main + "TrashCan");
        Assert.IsType<UI_TrashConfrim>(Top);
        Tap("UI/UI_TrashConfrim(Clone)/ConfrimBtn", 2);
        Assert.Equal(1060, Player.GetMoney());
        Assert.Equal(Slots(10), SavedPlayer.playerSkills);
    }

    [Fact]
    public void AutoMergeAdMergesEqualPairsWhileTheTimeLasts()
    {
        // Two pairs can merge (A,1 and B,2); the lone A,3 stays. Five pieces become three, leaving
        // 7 of the 10 slots "Null".
        Start(1000, Slots(10, "A,1", "B,2", "A,1", "B,2", "A,3"), Slots(5));
        int ads = Addition.watchAdCount;
        Assert.True(Game.GetAutoMergeRestTime() < 0.5f);

        // The ad pays through the callback the game set and counts as a watched ad.
        Tap(Main + "AutoMergeButton");
        // Build clears GDTAD.playing and its callback, so true here means that the tap itself
        // started the ad.
        Assert.True(GDTAD.playing);
        EngineHost.Run(6);

        Assert.False(GDTAD.playing);
        Assert.Equal(ads + 1, Addition.watchAdCount);
        // Over 3500 seconds left means the auto-merge time granted is close to an hour.
        Assert.True(Game.GetAutoMergeRestTime() > 3500);
        List<string> pieces = SavedPlayer.playerSkills;
        Assert.Contains("A,2", pieces);
        Assert.Contains("B,3", pieces);
        Assert.Contains("A,3", pieces);
        Assert.Equal(7, pieces.FindAll(piece => piece == "Null").Count);
    }

    [Fact]
    public void SkillBookLevelsASkillUpWithItsMaterialAndSetsTheActiveSkill()
    {
        Start(1000, Slots(10), Slots(5, "A,3"), player =>
        {
            // Group A's first skill sits at star 1 with 4 material, enough for one level-up.
            player.playerSkillGroups[0].skillStarLevel = new List<int> { 1, 1, 0, 0 };
            player.playerSkillGroups[0].skillMat = new List<int> { 4, 0, 0, 0 };
        });

        Tap(Main + "SkillButton");
        Tap("UI/UI_Skills(Clone)/A/A1/skillButton");
        Tap("UI/UI_SkillDetail(Clone)/levelUpButton");
        SkillGroup group = Game.GetSkillGroup(SkillGroupData.GroupType.A);
        Assert.Equal(2, group.GetStarLevel(0));
        // The level-up spent 3 of the 4 material; the single remaining one is not enough for the
        // next level, so the button is disabled.
        Assert.Equal(1, group.GetCurMat(0));
        Assert.Equal(2, SavedPlayer.playerSkillGroups[0].skillStarLevel[0]);
        Assert.False(EngineHost.FindPath("UI/UI_SkillDetail(Clone)/levelUpButton").GetComponent<UnityEngine.UI.Button>().interactable);

        Tap("UI/UI_SkillDetail(Clone)/backButton");
        Tap("UI/UI_Skills(Clone)/A/A2/skillButton");
        Tap("UI/UI_SkillDetail(Clone)/activeSkillButton");
        // Choosing the group's second skill sets groupIndex to 1, and the equipped A piece's
        // object is renamed to match.
        Assert.Equal(1, group.groupIndex);
        Assert.NotNull(EngineHost.FindPath(Equip + "0/SkillA21"));
    }

    [Fact]
    public void BuyLevelUpSpendsMaterialAndRaisesThePiecesBelowIt()
    {
        // 4 buy material; the level-up to buy level 2 is expected to spend 3 of it.
        Start(1000, Slots(10, "A,1", "B,4"), Slots(5, "A,1"), player => player.buyMat = 4);

        Tap(Main + "SkillButton");
        Tap("UI/UI_Skills(Clone)/buttonBuyLevel");
        Tap("UI/UI_Quality(Clone)/buttonBuyLevelUp");

        Assert.Equal(2, SavedPlayer.buyLevel);
        Assert.Equal(1, SavedPlayer.buyMat);
        // Pieces below the new buy level are raised to it: A,1 → A,2 in storage and on the equip
        // bar, while B,4 is unchanged.
        Assert.Equal(Slots(10, "A,2", "B,4"), SavedPlayer.playerSkills);
        Assert.Equal("A,2", Player.equipSkills[0]);
    }

    [Fact]
    public void DoubleAttackAdStartsTheBoostPaysCoinsOnTheFifthAdAndKeepsItsEndAcrossARestart()
    {
        // A count of 4 makes the next ad the fifth, which pays the coin bonus and resets the
        // count.
        string save = Start(1000, Slots(10), Slots(5, "A,1"), player => player.doubleAttackAdCount = 4);
        double coin = Player.GetCoin();

        Tap(Main + "DoubleAttackButton");
        // Four seconds let the ad play and its callback pay.
        Tap("UI/UI_AdPop(Clone)/btnAd", 4);

        Assert.IsType<UI_Main>(Top);
        Assert.True(Game.GetDoubleAttackRestTime() > 3590);
        Assert.Equal(coin + 50, Player.GetCoin());
        Assert.Equal(0, SavedPlayer.doubleAttackAdCount);
        Assert.True(BattleManager.Instance.playerCtl.Status.doubleMultiRate > 1f);

        // After the restart the remaining time stays within 3500 to 3600 seconds, so the boost's
        // end time is saved and not started again.
        Restart(save);
        Assert.IsType<UI_Main>(Top);
        Assert.InRange(Game.GetDoubleAttackRestTime(), 3500, 3600);
    }

    [Fact]
    public void InsightBoxAfterAMergeInTheEquipBarRaisesThePieceByOne()
    {
        // Two equal A,5 pieces on the equip bar at level 26 set up a merge inside the bar.
        Start(1000, Slots(10), Slots(5, "A,5", "A,5"), player =>
        {
            player.maxPassedSceneLevel = 26;
            player.currentSceneLevel = 26;
        });
        // The box waits for its cooldown after the start and for enough merges; the merges
        // count in UI_Main.newSkillUpCounter, which is not saved.
        EngineHost.Run(30);
        // The counter is set after the 30-second wait, because a rebuild would clear it.
        Screen<UI_Main>("UI_Main").newSkillUpCounter = 40;

        // The merge gives A,6 in slot 0 and is expected to open the insight box; accepting it
        // raises the piece to A,7 and leaves slot 1 empty.
        Drag(Equip + "1/SkillA11", Equip + "0/SkillA11");
        Assert.IsType<UI_NewSkillLvUp>(Top);
        Tap("UI/UI_NewSkillLvUp(Clone)/getButton", 3);

        Assert.IsType<UI_Main>(Top);
        Assert.Equal(Slots(5, "A,7"), SavedPlayer.equipSkills);
    }
}
