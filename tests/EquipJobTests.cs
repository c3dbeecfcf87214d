/*
 * Drives the bag, detail page, skin chooser and crafting screen by tapping scene objects found by
 * path, then checks the tip text and the save the game's own code wrote. Start rebuilds the game
 * from a fresh level-30 save holding the given pieces, iron and blueprints, and opens the bag.
 * Each test taps the same sequence a player would, because each detail-page button acts on the
 * piece whose item was tapped last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

/// <summary>
/// The equipment jobs run through the start's scene and the buttons' own listeners: the bag with
/// the detail page (wear, upgrade, lock, sort, scrap, restore), the hero skins and crafting from a
/// blueprint. Each test starts from a save of a player at level 30 past the tutorials, written by
/// the game's own save code.
/// </summary>
public class EquipJobTests
{
    /// <summary>
    /// Paths of the screens as cloned under the UI root; the taps below append child paths to them.
    /// </summary>
    const string Pack = "UI/UI_Pack(Clone)/";
    const string Detail = "UI/UI_EquipDetail(Clone)/";

    /// <summary>
    /// Writes the save (level 30, the worn and carried pieces, iron and blueprints, then the
    /// change), starts the game on it and opens the bag.
    /// </summary>
    static void Start(string[] worn, string[] carried, int iron, string[] blueprints, Action change = null)
    {
        BuildPrepared(30, () =>
        {
            Addition.newUsedEquipments = new List<string>(worn);
            Addition.newShortageEquipments = new List<string>(carried);
            Addition.equipMat = iron;
            Addition.blueprints = new List<string>(blueprints);
            // The change runs after the pieces, iron and blueprints are set, so it can add fields
            // or override them before the save is written.
            change?.Invoke();
        });
        // One second of frames lets the main screen come up before its bag button is tapped.
        EngineHost.Run(1);
        Tap("UI/UI_Main(Clone)/PackButton");
        Assert.IsType<UI_Pack>(Top);
    }

    /// <summary>
    /// Read from the config on each use; index 1 is the skin the skin test pages to.
    /// </summary>
    static HeroSkinData.HeroInfo SecondSkin
    {
        get { return MonoSinglton<GameConfigMgr>.Instance.gameConfig.HeroSkinData.HeroInfos[1]; }
    }

    [Fact]
    public void BagUpgradesLocksTakesOffSortsScrapsAndRestores()
    {
        Start(new[] { "Equip_Sword,White,1" }, new[] { "Equip_Jade,Blue,1", "Equip_Boots,Purple,2" }, 100, new string[0]);

        Tap(Pack + "HeroGroup/Weapon/EquipItem(Clone)/BgQuality");
        // Upgrading the White sword from level 1 to 2 costs 5 iron, so 100 becomes 95.
        Tap(Detail + "btnUpgrade");
        Assert.Equal(95, SavedAddition.equipMat);
        // Locking appends a lock flag to the saved piece string, and the scrap below is then
        // refused with only a tip.
        Tap(Detail + "btnLock");
        Assert.Equal(new[] { "Equip_Sword,White,2,lock" }, SavedAddition.newUsedEquipments);
        Tap(Detail + "btnDestroy");
        Assert.Equal("装备已锁定", Tip);
        Assert.Equal(new[] { "Equip_Sword,White,2,lock" }, SavedAddition.newUsedEquipments);
        // Taking the piece off moves its string, lock flag included, from the worn list to the
        // carried list.
        Tap(Detail + "btnSuit");
        Assert.Empty(SavedAddition.newUsedEquipments);
        Assert.Contains("Equip_Sword,White,2,lock", SavedAddition.newShortageEquipments);

        // Sorted by quality the purple boots come first; scrapping them asks first.
        Tap(Pack + "btnSort");
        Assert.Equal(SortType.SortByCoin, SavedAddition.SortType);
        Tap(Pack + "PackGroup/EquipItem(Clone)/BgQuality");
        Tap(Detail + "btnDestroy");
        Assert.Contains("Equip_Boots,Purple,2", SavedAddition.newShortageEquipments);
        // The confirm in the scrap popup removes the piece and refunds iron; the popup is needed
        // because a bare scrap tap leaves the boots in the bag.
        Tap(Detail + "DestroyPop/Confirm", 3);
        Assert.DoesNotContain("Equip_Boots,Purple,2", SavedAddition.newShortageEquipments);
        // Each quality up to purple: its advance (20+40+60+80) and its levels 1 and 2 (0+5, 0+10, 0+15, 0+20).
        Assert.Equal(95 + 250, SavedAddition.equipMat);

        int iron = SavedAddition.equipMat;
        Tap(Pack + "PackGroup/EquipItem(Clone)/BgQuality");
        // Restoring turns the Blue jade back to White level 1 and returns 20 iron.
        Tap(Detail + "btnRestore", 2);
        Assert.Contains("Equip_Jade,White,1", SavedAddition.newShortageEquipments);
        Assert.Equal(iron + 20, SavedAddition.equipMat);
    }

    [Fact]
    public void UpgradeWithTooLittleIronIsRefusedAndChangesNothing()
    {
        Start(new[] { "Equip_Sword,White,1" }, new string[0], 4, new string[0]);

        Tap(Pack + "HeroGroup/Weapon/EquipItem(Clone)/BgQuality");
        // With 4 iron the 5-iron upgrade is refused, and neither the iron nor the piece changes.
        Tap(Detail + "btnUpgrade");

        Assert.Equal("铁块不足", Tip);
        Assert.Equal(4, SavedAddition.equipMat);
        Assert.Equal(new[] { "Equip_Sword,White,1" }, SavedAddition.newUsedEquipments);
    }

    [Fact]
    public void AdvanceAtTheTopLevelNeedsTheNextQualitysBlueprints()
    {
        Start(new[] { "Equip_Robe,White,5" }, new string[0], 100, new[] { "Armor,Green,1" });

        Tap(Pack + "HeroGroup/Armor/EquipItem(Clone)/BgQuality");
        // A White piece at level 5 can only advance, and one Green blueprint is not enough.
        Tap(Detail + "btnUpgrade");
        Assert.Equal("图纸不足", Tip);
        Assert.Equal(100, SavedAddition.equipMat);
        Assert.Equal(new[] { "Equip_Robe,White,5" }, SavedAddition.newUsedEquipments);

        // The second blueprint lets the advance go through: both blueprints are spent (the saved
        // count reaches 0) and 40 iron, leaving 60.
        Singlton<BlueprintManager>.Instance.GainBlueprint(EquipmentData.EquipmentTpye.Armor, QualityLevel.Green, 1);
        Tap(Detail + "btnUpgrade");
        Assert.Equal(new[] { "Equip_Robe,Green,1" }, SavedAddition.newUsedEquipments);
        Assert.Equal(60, SavedAddition.equipMat);
        Assert.Equal(new[] { "Armor,Green,0" }, SavedAddition.blueprints);
    }

    [Fact]
    public void LockedSkinCannotBeSelectedUntilEnoughAdsAreWatched()
    {
        // The ad count is set one short of the second skin's threshold.
        Start(new string[0], new[] { "Equip_Jade,Blue,1" }, 0, new string[0], () => Addition.watchAdCount = SecondSkin.unLockAdCount - 1);
        HeroSkinData.HeroInfo second = SecondSkin;

        Tap(Pack + "btnSelect");
        UI_HeroSkin skins = Assert.IsType<UI_HeroSkin>(Top);
        // Dragging the page view onto the second skin's item pages the chooser to that skin.
        EngineHost.Drag(skins.PageView.gameObject, skins.skinContent.GetChild(1).gameObject);
        EngineHost.Frame();
        // The select button does not respond while the skin is locked, and the label shows the ads
        // watched against the ads needed.
        Assert.False(EngineHost.Click(skins.BtnSel.gameObject));
        Assert.Equal((second.unLockAdCount - 1) + "/" + second.unLockAdCount, skins.HasSelect.GetComponentInChildren<Text>().text);

        // One more ad (the bag's restore ad) unlocks the skin.
        Tap("UI/UI_HeroSkin(Clone)/BackButton");
        // Restoring a piece watches an ad, which raises the count to the threshold.
        Tap(Pack + "PackGroup/EquipItem(Clone)/BgQuality");
        Tap(Detail + "btnRestore", 2);
        Tap(Detail + "BtnBack");
        Tap(Pack + "btnSelect");
        Tap("UI/UI_HeroSkin(Clone)/BtnSel");
        // The chosen skin's index is saved, and the bag shows its hero name.
        Assert.Equal(1, SavedAddition.curHeroSkinIndex);
        Assert.Equal(second.heroName, EngineHost.FindPath(Pack + "HeroNameText").GetComponent<Text>().text);
    }

    [Fact]
    public void BlueprintAndIronMakeANewPiece()
    {
        Start(new string[0], new string[0], 100, new[] { "Armor,Green,3" });

        Tap(Pack + "BlueprintGroup/BlueprintTemp(Clone)");
        Tap("UI/UI_MakeEquipment(Clone)/makeButton");

        Assert.IsType<UI_Pack>(Top);
        Assert.Equal(new[] { "Equip_Robe,Green,1" }, SavedAddition.newShortageEquipments);
        // Making the Green robe takes 2 of the 3 blueprints and 20 iron, leaving 1 blueprint and
        // 80 iron.
        Assert.Equal(80, SavedAddition.equipMat);
        Assert.Equal(new[] { "Armor,Green,1" }, SavedAddition.blueprints);
    }

    [Fact]
    public void CraftingWithoutTheBlueprintsOrTheIronIsRefused()
    {
        Start(new string[0], new string[0], 100, new[] { "Armor,Green,1" });
        Tap(Pack + "BlueprintGroup/BlueprintTemp(Clone)");
        Tap("UI/UI_MakeEquipment(Clone)/makeButton");
        Assert.Equal("图纸不足", Tip);
        Assert.Empty(SavedAddition.newShortageEquipments);
        Assert.Equal(100, SavedAddition.equipMat);

        // The second Start rebuilds the game from a new save; 2 blueprints are enough, but 10 iron
        // is below the 20 needed, so the blueprints are kept.
        Start(new string[0], new string[0], 10, new[] { "Armor,Green,2" });
        Tap(Pack + "BlueprintGroup/BlueprintTemp(Clone)");
        Tap("UI/UI_MakeEquipment(Clone)/makeButton");
        Assert.Equal("铁块不足", Tip);
        Assert.Empty(SavedAddition.newShortageEquipments);
        Assert.Equal(new[] { "Armor,Green,2" }, SavedAddition.blueprints);
    }
}
