using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

/// <summary>
/// The story and the chapter map run through the start's scene and the buttons' own listeners:
/// a choice pays its coins once, the end of a showing starts the cooldown, and the map opens the
/// comic of an unlocked chapter. A new player's first sight of the map is run in StartTests.
/// </summary>
public class StoryJobTests
{
    const string Main = "UI/UI_Main(Clone)/";
    const string Story = "UI/UI_Story(Clone)/";

    /// <summary>
    /// Writes the save (level 24, one piece equipped, then the change) and starts the game on it;
    /// the first second has run.
    /// </summary>
    static void Start(Action<GameManager.PlayerSaveData> change = null)
    {
        BuildPrepared(24, () =>
        {
            Player.equipSkills[0] = "A,5";
            change?.Invoke(Player);
        });
        EngineHost.Run(1);
    }

    [Fact]
    public void AChoicePaysItsCoinsOnceAndTheEndStartsTheCooldown()
    {
        Start();

        Tap(Main + "MissionButton");
        Assert.IsType<UI_Story>(Top);
        // The story map builds its nodes again on every opening.
        Tap(Story + "btnStruct");
        Tap("UI/UI_StoryStruct(Clone)/backButton");
        Tap(Story + "btnStruct");
        Assert.Equal("初入江湖", EngineHost.FindPath("UI/UI_StoryStruct(Clone)/structMap/1/Text").GetComponent<Text>().text);
        Tap("UI/UI_StoryStruct(Clone)/backButton");

        Tap(Story + "btnPlayA", 3);
        GameManager.PlayerSaveData saved = SavedPlayer;
        Assert.Equal("10", saved.saveCoin);
        Assert.Contains("0_1", saved.collectStoryReward);
        Assert.Equal(2, Player.stepId);

        Tap(Story + "btnEnd");
        Assert.IsNotType<UI_Story>(Top);
        Assert.Equal(7, Player.storyShowCount);
        Assert.True(Game.GetStoryShowRestTime() > 0);

        // During the cooldown the button offers the ad instead of the story.
        Tap(Main + "MissionButton");
        Assert.IsType<UI_AdPop>(Top);
    }

    [Fact]
    public void TheStoryIsRefusedWhileLockedAndPastItsDailyCount()
    {
        Start(player => { player.maxPassedSceneLevel = 5; player.currentSceneLevel = 5; });
        Tap(Main + "MissionButton");
        Assert.Null(Screen<UI_Story>("UI_Story"));
        Assert.Equal("剧情功能在通过5关后解锁", Tip);

        Start(player => player.storyShowCount = 0);
        Tap(Main + "MissionButton");
        Assert.Null(Screen<UI_Story>("UI_Story"));
        Assert.Null(Screen<UI_AdPop>("UI_AdPop"));
    }

    [Fact]
    public void TheMapOpensTheComicOfAnUnlockedChapterAndRefusesALaterOne()
    {
        Start();
        Tap(Main + "MissionButton");
        Tap(Story + "btnMap");
        Assert.IsType<UI_Map>(Top);

        Tap("UI/UI_Map(Clone)/Content/Pos_1");
        Assert.Equal("还未解锁剧情", Tip);

        // A 2160 x 1920 screen: the canvas is about 1500 wide, twice the comic's 750.
        UnityEngine.Screen.width = 2160;
        Tap("UI/UI_Map(Clone)/Content/Pos_0", 1);
        Assert.IsType<UI_Caricature>(Top);
        Assert.Equal(2, EngineHost.FindPath("UI/UI_Caricature(Clone)/Caricature_1(Clone)/Part_0").transform.localScale.x, 2);
        // The three parts show 1.5 s apart, and the comic closes 2 s after the last.
        Assert.True(RunUntil(() => Top is UI_Map, 10));
    }
}
