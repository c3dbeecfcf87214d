using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's own infrastructure: singletons made on demand, screens opened and closed by
/// UIMgr, delayed calls, CSV tables and the save files.
/// </summary>
public class CoreTests
{
    public class CountedManager : MonoSinglton<CountedManager>
    {
        public static int awakeCount;

        public override void Awake()
        {
            base.Awake();
            awakeCount++;
        }
    }

    // Like SchoolManager: overrides Awake without calling base.Awake.
    public class SilentManager : MonoSinglton<SilentManager>
    {
        public override void Awake()
        {
        }
    }

    public class CountingScreen : UIBase
    {
        public int viewCount;
        public int disviewCount;

        public override void OnView()
        {
            base.OnView();
            viewCount++;
        }

        public override void OnDisview()
        {
            base.OnDisview();
            disviewCount++;
        }
    }

    public class OtherScreen : UIBase
    {
    }

    static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "core-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    static void NewScene()
    {
        EngineHost.Reset();
        EngineHost.ResourcesRoot = NewFolder();
        EngineHost.SavePath = NewFolder();
    }

    [Fact]
    public void MonoSingltonIsCreatedOnDemandOnce()
    {
        NewScene();
        CountedManager.awakeCount = 0;

        CountedManager first = CountedManager.Instance;
        CountedManager second = MonoSinglton<CountedManager>.Instance;

        Assert.NotNull(first);
        Assert.Same(first, second);
        Assert.Equal(1, CountedManager.awakeCount);
        Assert.Single(EngineHost.Roots, go => go.GetComponent<CountedManager>() != null);

        // Registration does not depend on base.Awake, and a component already in the scene is
        // used rather than a new one.
        SilentManager placed = new GameObject("Placed").AddComponent<SilentManager>();
        Assert.Same(placed, SilentManager.Instance);
        Assert.Same(placed, SilentManager.Instance);
    }

    [Fact]
    public void UIMgrOpensFindsAndClosesScreens()
    {
        NewScene();
        UIMgr mgr = new GameObject("UI").AddComponent<UIMgr>();

        CountingScreen screen = mgr.OpenUI<CountingScreen>("");
        Assert.NotNull(screen);
        Assert.Equal("CountingScreen", screen.Identity);
        Assert.Equal("CountingScreen(Clone)", screen.gameObject.name);
        Assert.Same(mgr.UIRoot.transform, screen.transform.parent);
        Assert.Equal(1, screen.viewCount);
        Assert.Same(screen, mgr.FindUI<CountingScreen>("CountingScreen"));
        Assert.Same(screen, mgr.TopUI);

        OtherScreen other = mgr.OpenUI<OtherScreen>("OtherScreen");
        Assert.Same(other, mgr.TopUI);

        // Opening a screen that is already open runs OnView again but leaves it where it is.
        Assert.Same(screen, mgr.OpenUI<CountingScreen>("CountingScreen"));
        Assert.Equal(2, screen.viewCount);
        Assert.Same(other, mgr.TopUI);

        // Closing without destroy hides the screen; TopUI goes back to the one opened before.
        mgr.CloseUI("OtherScreen", false);
        Assert.False(other.gameObject.activeSelf);
        Assert.Same(other, mgr.FindUI<OtherScreen>("OtherScreen"));
        Assert.Same(screen, mgr.TopUI);

        // Reopening re-activates the same clone.
        Assert.Same(other, mgr.OpenUI<OtherScreen>("OtherScreen"));
        Assert.True(other.gameObject.activeSelf);
        Assert.Same(other, mgr.TopUI);
        mgr.CloseUI("OtherScreen", false);

        mgr.CloseUI(screen.Identity, true);
        Assert.Equal(1, screen.disviewCount);
        Assert.Null(mgr.FindUI<CountingScreen>(""));
        Assert.Null(mgr.TopUI);
        EngineHost.Frame();
        Assert.True(screen == null);

        CountingScreen fresh = mgr.OpenUI<CountingScreen>("");
        Assert.NotSame(screen, fresh);
        Assert.Equal(1, fresh.viewCount);
    }

    [Fact]
    public void TimerFiresAfterItsDelayInScaledOrRealTime()
    {
        NewScene();
        int scaled = 0;
        int unscaled = 0;
        Time.timeScale = 0.5f;
        MonoSinglton<TimerManager>.Instance.ApplyTimer(1f, () => scaled++);
        MonoSinglton<TimerManager>.Instance.ApplyTimer(1f, () => unscaled++, true);

        EngineHost.Run(0.9f);
        Assert.Equal(0, scaled);
        Assert.Equal(0, unscaled);

        EngineHost.Run(0.2f);
        Assert.Equal(0, scaled);
        Assert.Equal(1, unscaled);

        EngineHost.Run(1f);
        Time.timeScale = 1f;
        Assert.Equal(1, scaled);

        EngineHost.Run(2f);
        Assert.Equal(1, scaled);
        Assert.Equal(1, unscaled);
    }

    [Fact]
    public void CsvTableIsLoadedFromResources()
    {
        NewScene();
        string folder = Path.Combine(EngineHost.ResourcesRoot, "Config", "Table");
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "BuyConfig.csv"), "BuyLevel,Cost\r\n1,100\r\n2,250.5\r\n");

        BuyConfigTable table = new BuyConfigTable();
        CSVTableManager.Instance.LoadTable("Config/Table/BuyConfig", table);

        Assert.Equal(2, table.MaxBuyLevel);
        Assert.Equal(100, table.GetBuyData(1).BuyCost);
        Assert.Equal(250.5, table.GetBuyData(2).BuyCost);
    }

    [Fact]
    public void SaveIsReadBackAndMissingFileGivesDefault()
    {
        NewScene();
        SaveDataMgr saves = Singlton<SaveDataMgr>.Instance;

        GameManager.FixSaveDataPart1 fresh = saves.LoadPlayerData<GameManager.FixSaveDataPart1>();
        Assert.Equal(16, fresh.dailyMissionDatas.Count);
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "fixSaveDataPart1.json")));

        fresh.BgmMute = true;
        fresh.freeTreasureCache["Treasure_Free"] = 2;
        fresh.dailyMissionDatas[3].completeCounter = 7;
        saves.SavePlayerData(fresh);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "fixSaveDataPart1.json")));

        GameManager.FixSaveDataPart1 loaded = saves.LoadPlayerData<GameManager.FixSaveDataPart1>();
        Assert.NotSame(fresh, loaded);
        Assert.True(loaded.BgmMute);
        Assert.Equal(2, loaded.freeTreasureCache["Treasure_Free"]);
        Assert.Equal(16, loaded.dailyMissionDatas.Count);
        Assert.Equal(7, loaded.dailyMissionDatas[3].completeCounter);
        Assert.Equal(fresh.dailyMissionDatas[3].dailyMissionType, loaded.dailyMissionDatas[3].dailyMissionType);
    }
}
