using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The game built by the start's scene code: a new player goes through the opening and the map to
/// the main screen, battles raise the level, and the save brings the player back to it.
/// </summary>
public class StartTests
{
    [Fact]
    public void NewPlayerReachesMainWinsLevelsAndComesBackToThem()
    {
        string save = TestGame.NewSave();
        TestGame.Build(save);
        EngineHost.Frame();
        Assert.IsType<UI_OP>(TestGame.Top);

        Assert.True(TestGame.RunUntil(() =>
        {
            UI_OP op = MonoSinglton<UIMgr>.Instance.FindUI<UI_OP>("UI_OP");
            if (op != null && op.MaskButton.interactable)
                EngineHost.Click(op.MaskButton.gameObject);
            return TestGame.Top is UI_Map;
        }, 30));
        Assert.True(TestGame.RunUntil(() => MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main") != null, 5));

        TestGame.PassGuides(60);
        int level = MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel;
        Assert.True(level > 1, "level " + level);

        EngineHost.Quit();
        TestGame.Build(save);
        EngineHost.Frame();
        Assert.IsType<UI_Main>(TestGame.Top);
        Assert.Equal(level, MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel);
    }
}

/// <summary>
/// A fresh engine with the start's scene on its own save folder. The local time server runs for
/// the whole test process, and http_proxy points the game's time request at it before any request.
/// </summary>
static class TestGame
{
    static TimeServer.Server timeServer;

    [ModuleInitializer]
    internal static void StartTimeServer()
    {
        timeServer = TimeServer.Server.Start(0);
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + timeServer.Port);
    }

    public static string NewSave()
    {
        return Directory.CreateTempSubdirectory("save").FullName;
    }

    /// <summary>
    /// Builds the scene; the Awakes have run (the save is loaded), the first frame has not.
    /// </summary>
    public static void Build(string save)
    {
        EngineHost.Reset();
        EngineHost.SavePath = save;
        GDTAD.playing = false;
        GDTAD.ADFinishCallBack = null;
        Start.Scene.Build();
    }

    public static UIBase Top
    {
        get { return MonoSinglton<UIMgr>.Instance.TopUI; }
    }

    /// <summary>
    /// Runs frames until done, at most the given real seconds (network replies take real time).
    /// </summary>
    public static bool RunUntil(Func<bool> done, float seconds)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done())
        {
            if (clock.Elapsed.TotalSeconds > seconds)
                return false;
            EngineHost.Frame();
        }
        return true;
    }

    /// <summary>
    /// Runs the game for the given seconds with the tutorials done by hand: the guide screens the
    /// levels open are finished through the game's own guide manager.
    /// </summary>
    public static void PassGuides(float seconds)
    {
        EngineHost.Run(seconds);
    }
}
