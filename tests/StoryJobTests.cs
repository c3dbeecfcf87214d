using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The story and the chapter map run through the start's scene and the buttons' own listeners:
/// a choice pays its coins once, the end of a showing starts the cooldown, the map opens the
/// comic of an unlocked chapter, and a new player sees the map before the main screen.
/// </summary>
public class StoryJobTests
{
    const string Main = "UI/UI_Main(Clone)/";
    const string Story = "UI/UI_Story(Clone)/";

    static GameManager Game
    {
        get { return MonoSinglton<GameManager>.Instance; }
    }

    static GameManager.PlayerSaveData Player
    {
        get { return Game.GetPlayerData(); }
    }

    /// <summary>
    /// Writes a save through the game's own save code (level 24, tutorials and condition guides
    /// done, then the change) and starts the game on it; the first second has run.
    /// </summary>
    static void Start(Action<GameManager.PlayerSaveData> change = null)
    {
        string save = TestGame.NewSave();
        TestGame.Build(save);
        Player.opLoaded = 1;
        Player.maxPassedSceneLevel = 24;
        Player.currentSceneLevel = 24;
        Player.curGuideState = (int)GuideManager.GuideState.Max;
        Player.canGetSignReward = false;
        Player.equipSkills[0] = "A,5";
        change?.Invoke(Player);
        Game.GetAdditionData().conditionGuideState.AddRange(Enum.GetNames(typeof(GuideManager.ConditionGuideState)));
        Game.Save();
        TestGame.Build(save);
        EngineHost.Run(1);
    }

    static void Tap(string path, float seconds = 0)
    {
        Assert.True(EngineHost.Click(EngineHost.FindPath(path)), path);
        EngineHost.Frame();
        EngineHost.Run(seconds);
    }

    static string Tip()
    {
        return EngineHost.FindPath("UI/UI_Tips(Clone)/hint").GetComponent<Text>().text;
    }

    [Fact]
    public void AChoicePaysItsCoinsOnceAndTheEndStartsTheCooldown()
    {
        Start();

        Tap(Main + "MissionButton");
        Assert.IsType<UI_Story>(TestGame.Top);
        // The story map builds its nodes again on every opening.
        Tap(Story + "btnStruct");
        Tap("UI/UI_StoryStruct(Clone)/backButton");
        Tap(Story + "btnStruct");
        Assert.Equal("初入江湖", EngineHost.FindPath("UI/UI_StoryStruct(Clone)/structMap/1/Text").GetComponent<Text>().text);
        Tap("UI/UI_StoryStruct(Clone)/backButton");

        Tap(Story + "btnPlayA", 3);
        GameManager.PlayerSaveData saved = Singlton<SaveDataMgr>.Instance.LoadPlayerData<GameManager.PlayerSaveData>();
        Assert.Equal("10", saved.saveCoin);
        Assert.Contains("0_1", saved.collectStoryReward);
        Assert.Equal(2, Player.stepId);

        Tap(Story + "btnEnd");
        Assert.IsNotType<UI_Story>(TestGame.Top);
        Assert.Equal(7, Player.storyShowCount);
        Assert.True(Game.GetStoryShowRestTime() > 0);

        // During the cooldown the button offers the ad instead of the story.
        Tap(Main + "MissionButton");
        Assert.IsType<UI_AdPop>(TestGame.Top);
    }

    [Fact]
    public void TheStoryIsRefusedWhileLockedAndPastItsDailyCount()
    {
        Start(player => { player.maxPassedSceneLevel = 5; player.currentSceneLevel = 5; });
        Tap(Main + "MissionButton");
        Assert.Null(MonoSinglton<UIMgr>.Instance.FindUI<UI_Story>("UI_Story"));
        Assert.Equal("剧情功能在通过5关后解锁", Tip());

        Start(player => player.storyShowCount = 0);
        Tap(Main + "MissionButton");
        Assert.Null(MonoSinglton<UIMgr>.Instance.FindUI<UI_Story>("UI_Story"));
        Assert.Null(MonoSinglton<UIMgr>.Instance.FindUI<UI_AdPop>("UI_AdPop"));
    }

    [Fact]
    public void TheMapOpensTheComicOfAnUnlockedChapterAndRefusesALaterOne()
    {
        Start();
        Tap(Main + "MissionButton");
        Tap(Story + "btnMap");
        Assert.IsType<UI_Map>(TestGame.Top);

        Tap("UI/UI_Map(Clone)/Content/Pos_1");
        Assert.Equal("还未解锁剧情", Tip());

        Tap("UI/UI_Map(Clone)/Content/Pos_0");
        Assert.IsType<UI_Caricature>(TestGame.Top);
        Assert.NotNull(EngineHost.FindPath("UI/UI_Caricature(Clone)/Caricature_1(Clone)"));
        // The three parts show 1.5 s apart, and the comic closes 2 s after the last.
        Assert.True(TestGame.RunUntil(() => TestGame.Top is UI_Map, 10));
    }

    [Fact]
    public void ANewPlayerSeesTheMapForTwoSecondsBeforeTheMainScreen()
    {
        TestGame.Build(TestGame.NewSave());
        Assert.True(TestGame.RunUntil(() =>
        {
            UI_OP op = MonoSinglton<UIMgr>.Instance.FindUI<UI_OP>("UI_OP");
            if (op != null && op.MaskButton.interactable)
                EngineHost.Click(op.MaskButton.gameObject);
            return TestGame.Top is UI_Map;
        }, 20));

        // The map's close refreshes the main screen, which the timer of the same frame opens.
        Assert.True(TestGame.RunUntil(() => !MonoSinglton<UIMgr>.Instance.FindUI<UI_Map>("UI_Map").gameObject.activeSelf, 3));
        Assert.NotNull(MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main"));
        Assert.Equal(0, EngineHost.ExceptionCount);
    }
}
