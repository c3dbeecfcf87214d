using System;
using System.IO;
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
    public void NewPlayerReachesMainWinsALevelAndComesBackToIt()
    {
        string save = TestGame.NewSave();
        TestGame.Build(save, true);
        EngineHost.Frame();
        Assert.IsType<UI_OP>(TestGame.Top);

        Assert.True(TestGame.RunUntil(() =>
        {
            UI_OP op = MonoSinglton<UIMgr>.Instance.FindUI<UI_OP>("UI_OP");
            if (op != null && op.MaskButton.interactable)
                EngineHost.Click(op.MaskButton.gameObject);
            return TestGame.Top is UI_Map;
        }, 20));
        Assert.True(TestGame.RunUntil(() => TestGame.Top is UI_Guide1, 5));

        PlayFirstGuide();
        GameManager.PlayerSaveData player = MonoSinglton<GameManager>.Instance.GetPlayerData();
        Assert.True(TestGame.RunUntil(() => player.maxPassedSceneLevel > 1, 60));

        EngineHost.Quit();
        TestGame.Build(save, true);
        EngineHost.Frame();
        // The returning player skips the opening; the level's own guide may open over the main screen.
        Assert.NotNull(MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main"));
        Assert.Null(MonoSinglton<UIMgr>.Instance.FindUI<UI_OP>("UI_OP"));
        Assert.Equal(player.currentSceneLevel, MonoSinglton<GameManager>.Instance.GetPlayerData().currentSceneLevel);
    }

    /// <summary>
    /// The first tutorial as the player does it: four pieces bought, merged up to level 3, and the
    /// level 3 piece dragged onto the first equip slot, which starts the battle.
    /// </summary>
    static void PlayFirstGuide()
    {
        UI_Main main = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
        UI_Guide1 guide = MonoSinglton<UIMgr>.Instance.FindUI<UI_Guide1>("UI_Guide1");
        for (int i = 0; i < 4; i++)
        {
            EngineHost.Click(guide.buyButton.gameObject);
            EngineHost.Run(0.5f);
        }
        foreach (int[] move in new[] { new[] { 0, 1 }, new[] { 2, 3 }, new[] { 1, 3 } })
        {
            EngineHost.Drag(main.ui_Shortage.shortageSkills[move[0]].gameObject, main.ui_Shortage.shortageSkills[move[1]].gameObject);
            EngineHost.Run(1);
        }
        EngineHost.Drag(main.ui_Shortage.shortageSkills[3].gameObject, main.ui_Equipement.equipSlots[0].gameObject);
    }
}

/// <summary>
/// A fresh engine with the start's scene on its own save folder. The game's network time request
/// goes through http_proxy: to the local time server when a test asks for network time, otherwise
/// to a closed port, so the request fails as without a network and no test reaches the internet.
/// </summary>
static class TestGame
{
    static TimeServer.Server timeServer;

    public static string NewSave()
    {
        return Directory.CreateTempSubdirectory("save").FullName;
    }

    /// <summary>
    /// Builds the scene; the Awakes have run (the save is loaded), the first frame has not.
    /// </summary>
    public static void Build(string save, bool networkTime = false)
    {
        if (networkTime && timeServer == null)
            timeServer = TimeServer.Server.Start(0);
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + (networkTime ? timeServer.Port : 9));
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
}
