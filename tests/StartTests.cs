using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game built by the start's scene code: a new player goes through the opening and the map
/// (shown for two seconds) to the main screen, battles raise the level, and the save brings the
/// player back to it.
/// </summary>
public class StartTests
{
    [Fact]
    public void NewPlayerReachesMainWinsALevelAndComesBackToIt()
    {
        string save = TestGame.NewSave();
        TestGame.Build(save, true);
        EngineHost.Frame();
        Assert.IsType<UI_OP>(TestGame.Top);

        Assert.True(TestGame.PlayOpening(() => TestGame.Top is UI_Map, 20));
        // The map shows for two seconds; its close refreshes the main screen, which the timer of
        // the same frame opens, and the first tutorial opens over it.
        Assert.True(TestGame.RunUntil(() => !TestGame.Screen<UI_Map>("UI_Map").gameObject.activeSelf, 3));
        Assert.NotNull(TestGame.Screen<UI_Main>("UI_Main"));
        Assert.Equal(0, EngineHost.ExceptionCount);
        Assert.True(TestGame.RunUntil(() => TestGame.Top is UI_Guide1, 2));

        PlayFirstGuide();
        GameManager.PlayerSaveData player = TestGame.Player;
        Assert.True(TestGame.RunUntil(() => player.maxPassedSceneLevel > 1, 60));

        EngineHost.Quit();
        TestGame.Build(save, true);
        EngineHost.Frame();
        // The returning player skips the opening; the level's own guide may open over the main screen.
        Assert.NotNull(TestGame.Screen<UI_Main>("UI_Main"));
        Assert.Null(TestGame.Screen<UI_OP>("UI_OP"));
        Assert.Equal(player.currentSceneLevel, TestGame.Player.currentSceneLevel);
    }

    /// <summary>
    /// The first tutorial as the player does it: four pieces bought, merged up to level 3, and the
    /// level 3 piece dragged onto the first equip slot, which starts the battle.
    /// </summary>
    static void PlayFirstGuide()
    {
        UI_Main main = TestGame.Screen<UI_Main>("UI_Main");
        UI_Guide1 guide = TestGame.Screen<UI_Guide1>("UI_Guide1");
        for (int i = 0; i < 4; i++)
            TestGame.Tap(guide.buyButton, 0.5f);
        foreach (int[] move in new[] { new[] { 0, 1 }, new[] { 2, 3 }, new[] { 1, 3 } })
        {
            EngineHost.Drag(main.ui_Shortage.shortageSkills[move[0]].gameObject, main.ui_Shortage.shortageSkills[move[1]].gameObject);
            EngineHost.Run(1);
        }
        EngineHost.Drag(main.ui_Shortage.shortageSkills[3].gameObject, main.ui_Equipement.equipSlots[0].gameObject);
    }
}

/// <summary>
/// A fresh engine with the start's scene on its own save folder, and what the tests do in it as a
/// player: tap, read a screen or the tip, look at the game's data and at what the save holds. The
/// game's network time request goes through http_proxy: to the local time server when a test asks
/// for network time, otherwise to a closed port, so the request fails as without a network and no
/// test reaches the internet.
/// </summary>
static class TestGame
{
    static TimeServer.Server timeServer;

    public static GameManager Game
    {
        get { return MonoSinglton<GameManager>.Instance; }
    }

    public static GameManager.PlayerSaveData Player
    {
        get { return Game.GetPlayerData(); }
    }

    public static GameManager.AdditionSaveData Addition
    {
        get { return Game.GetAdditionData(); }
    }

    public static GameManager.PlayerSaveData SavedPlayer
    {
        get { return Singlton<SaveDataMgr>.Instance.LoadPlayerData<GameManager.PlayerSaveData>(); }
    }

    public static GameManager.AdditionSaveData SavedAddition
    {
        get { return Singlton<SaveDataMgr>.Instance.LoadPlayerData<GameManager.AdditionSaveData>(); }
    }

    public static string NewSave()
    {
        return Directory.CreateTempSubdirectory("save").FullName;
    }

    /// <summary>
    /// Builds the scene as a new process start does; the Awakes have run (the save is loaded), the
    /// first frame has not.
    /// </summary>
    public static void Build(string save, bool networkTime = false)
    {
        if (networkTime && timeServer == null)
            timeServer = TimeServer.Server.Start(0);
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + (networkTime ? timeServer.Port : 9));
        EngineHost.Reset();
        // The game's random draws (hits, spawns, drops) repeat from run to run.
        UnityEngine.Random.InitState(1);
        EngineHost.SavePath = save;
        GDTAD.playing = false;
        GDTAD.ADFinishCallBack = null;
        // Plain singletons outlive the engine reset; a new process makes each again on first use,
        // where BlueprintManager's Init loads the counts from the save.
        foreach (Type type in typeof(Singlton<>).Assembly.GetTypes())
            if (type.BaseType != null && type.BaseType.IsGenericType && type.BaseType.GetGenericTypeDefinition() == typeof(Singlton<>))
                type.BaseType.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Start.Scene.Build();
    }

    /// <summary>
    /// Writes a save through the game's own save code (a player at the level, which is also the
    /// best level, past the opening, the tutorials, every condition guide and today's sign-in,
    /// then the change) and builds the scene on it.
    /// </summary>
    public static string BuildPrepared(int level, Action change = null, bool networkTime = false)
    {
        string save = NewSave();
        Build(save);
        Player.opLoaded = 1;
        Player.maxPassedSceneLevel = Player.currentSceneLevel = level;
        Player.curGuideState = (int)GuideManager.GuideState.Max;
        Player.canGetSignReward = false;
        Addition.conditionGuideState.AddRange(Enum.GetNames(typeof(GuideManager.ConditionGuideState)));
        change?.Invoke();
        Game.Save();
        Singlton<SaveDataMgr>.Instance.SavePlayerData(Game.GetFixSaveDataPart1());
        Build(save, networkTime);
        return save;
    }

    /// <summary>
    /// An equip bar of five equal pieces, in the save's form.
    /// </summary>
    public static List<string> Five(string piece)
    {
        return Enumerable.Repeat(piece, 5).ToList();
    }

    /// <summary>
    /// Quits the game and starts it again on the save; the first second has run.
    /// </summary>
    public static void Restart(string save)
    {
        EngineHost.Quit();
        Build(save);
        EngineHost.Run(1);
    }

    public static UIBase Top
    {
        get { return MonoSinglton<UIMgr>.Instance.TopUI; }
    }

    public static T Screen<T>(string name) where T : UIBase
    {
        return MonoSinglton<UIMgr>.Instance.FindUI<T>(name);
    }

    public static string Tip
    {
        get { return EngineHost.FindPath("UI/UI_Tips(Clone)/hint").GetComponent<Text>().text; }
    }

    /// <summary>
    /// Taps the object at the path with its own listeners, then runs a frame and the given seconds.
    /// </summary>
    public static void Tap(string path, float seconds = 0)
    {
        Assert.True(EngineHost.Click(EngineHost.FindPath(path)), path);
        EngineHost.Frame();
        EngineHost.Run(seconds);
    }

    public static void Tap(Component button, float seconds = 0)
    {
        Assert.True(EngineHost.Click(button.gameObject), button.name);
        EngineHost.Frame();
        EngineHost.Run(seconds);
    }

    /// <summary>
    /// Runs frames until done, at most the given game seconds; each frame also gives a network
    /// reply a millisecond of real time.
    /// </summary>
    public static bool RunUntil(Func<bool> done, float seconds)
    {
        for (int frame = 0; frame < seconds * 60; frame++)
        {
            if (done())
                return true;
            EngineHost.Frame();
            Thread.Sleep(1);
        }
        return done();
    }

    /// <summary>
    /// A new player through the opening, tapping its mask whenever it takes a tap, until done.
    /// </summary>
    public static bool PlayOpening(Func<bool> done, float seconds)
    {
        return RunUntil(() =>
        {
            UI_OP op = Screen<UI_OP>("UI_OP");
            if (op != null && op.MaskButton.interactable)
                EngineHost.Click(op.MaskButton.gameObject);
            return done();
        }, seconds);
    }

    /// <summary>
    /// Taps the reward window whenever it takes a tap, until its result page shows.
    /// </summary>
    public static bool OpenChest(UI_Reward reward, float seconds)
    {
        return RunUntil(() =>
        {
            if (reward.WindowClick.interactable)
                EngineHost.Click(reward.WindowClick.gameObject);
            return reward.ResultPage.activeSelf;
        }, seconds);
    }

    /// <summary>
    /// A time in the save's form (UnbiasedTime, as binary) the given seconds ago.
    /// </summary>
    public static string SecondsAgo(double seconds)
    {
        return UnbiasedTime.Instance.Now().AddSeconds(-seconds).ToBinary().ToString();
    }
}
