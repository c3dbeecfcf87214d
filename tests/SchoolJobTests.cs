using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

/// <summary>
/// The school jobs through the start's scene and the buttons' own listeners: naming the
/// school, upgrading a disciple, a mission sped up by an ad and collected, refreshing the mission
/// list, and what naming, recruiting, upgrading, dispatching, refreshing and collecting refuse.
/// Each test starts from a save of a player at level 40 past the tutorials, written by the game's
/// own save code, with the school screen open.
/// </summary>
public class SchoolJobTests
{
    const string School = "UI/UI_SchoolMain(Clone)/";
    const string Name = School + "schoolNamePanel/";
    const string Missions = School + "MissionPanel/Scroll/Viewport/Content/";
    const string Chooser = School + "UI_ChooseDisciplePanel(Clone)/";

    static SchoolSavaData Saved
    {
        get { return SavedAddition.schoolData; }
    }

    /// <summary>
    /// Writes the save (level 40, the school change), starts the game on it and opens the school
    /// with its button.
    /// </summary>
    static SchoolSavaData Start(Action<SchoolSavaData> change = null)
    {
        BuildPrepared(40, () => change?.Invoke(Addition.schoolData));
        EngineHost.Run(1);
        Tap("UI/UI_Main(Clone)/SchoolButton");
        Assert.IsType<UI_SchoolMain>(Top);
        return Addition.schoolData;
    }

    static Transform Card(int disciple, string child)
    {
        return EngineHost.FindPath(School + "disciplePanel/Scroll/Viewport/Content").transform.GetChild(disciple).Find(child);
    }

    /// <summary>
    /// A disciple sent on a mission of the list, the mission started now.
    /// </summary>
    static void OnMission(SchoolSavaData school, int listIndex, int disciple)
    {
        school.discipleSavaData[disciple].state = 2;
        MissionSavaData mission = school.eachMissionInfo[listIndex];
        mission.discipleIndexList.Add(disciple);
        mission.isTask = true;
        mission.missionState = 1;
        mission.missionBeginTime = SecondsAgo(0);
    }

    [Fact]
    public void SchoolIsNamedAndADiscipleUpgraded()
    {
        SchoolSavaData school = Start(s => s.discipleSavaData[0].exp = 50);

        Assert.True(EngineHost.FindPath(Name + "schoolName_if").GetComponent<InputField>().TypeText("少林"));
        Tap(Name + "confirm_btn");
        Assert.Equal("少林", school.schoolName);
        Assert.False(school.isFirstEnterSchool);
        Assert.Null(EngineHost.FindPath(Name));

        // The upgrade spends the level's 50 exp, so level 3 (100 exp) is out of reach.
        Tap(Card(0, "Upgrade_btn"));
        Assert.Equal(2, Saved.discipleSavaData[0].level);
        Assert.Equal(0, Saved.discipleSavaData[0].exp);
        Assert.False(EngineHost.Click(Card(0, "Upgrade_btn").gameObject));
    }

    [Fact]
    public void EmptyOrTooLongSchoolNameIsRefused()
    {
        SchoolSavaData school = Start();
        InputField field = EngineHost.FindPath(Name + "schoolName_if").GetComponent<InputField>();

        Tap(Name + "confirm_btn");
        Assert.Equal("门派名不能为空", Tip);
        field.TypeText("天下第一门");
        Tap(Name + "confirm_btn");
        Assert.Equal("门派名长度超出五位", Tip);
        Assert.True(school.isFirstEnterSchool);
        Assert.Equal("", school.schoolName);
    }

    [Fact]
    public void RecruitWantsTheSchoolExpAndUpgradeTheDiscipleExp()
    {
        // A new save: disciple 1 costs 100 school exp, disciple 0 has no exp for level 2.
        SchoolSavaData school = Start();

        Assert.False(EngineHost.Click(Card(1, "Recruit_btn").gameObject));
        Assert.False(EngineHost.Click(Card(0, "Upgrade_btn").gameObject));
        Assert.Equal((int)DiscipleState.NULL, school.discipleSavaData[1].state);
        Assert.Equal(1, school.discipleSavaData[0].level);
    }

    [Fact]
    public void MissionSpedUpByAnAdIsCollectedThenTheListRefreshed()
    {
        // The first mission of a new save: 300 s, one ad takes 300 s off, pays 3 of skill A's first piece.
        SchoolSavaData school = Start(s => OnMission(s, 0, 0));
        SkillGroup skills = Game.GetSkillGroup(SkillGroupData.GroupType.A);
        int mat = skills.GetCurMat(0);
        Tap(School + "task_btn");

        Tap(Missions + "UI_MissionItem(Clone)/ReduceTime_btn", 1.5f);
        Assert.Equal(1, school.eachMissionInfo[0].watchAdCount);
        Tap(Missions + "UI_MissionItem(Clone)/Get_btn");
        Tap(School + "awardInfoPanel/Bg_img/Confirm_btn");

        Assert.Equal(mat + 3, skills.GetCurMat(0));
        Assert.Empty(Saved.eachMissionInfo);
        Assert.Equal(50, Saved.totalExp);
        Assert.Equal(20, Saved.discipleSavaData[0].exp);
        Assert.Equal((int)DiscipleState.CANCHOOSE, Saved.discipleSavaData[0].state);

        // With one disciple a refresh adds one mission.
        Tap(School + "MissionPanel/RefreshMission_btn");
        Assert.Equal(1, Saved.dailyRefreshMissionCount);
        Assert.Single(Saved.eachMissionInfo);
        Assert.NotNull(EngineHost.FindPath(Missions + "UI_MissionItem(Clone)/Dispatch_btn"));
    }

    [Fact]
    public void DispatchRefusesNoDiscipleTooLittlePowerAndAFullTeamThenSavesTheStart()
    {
        // Mission 1 wants one disciple of 160 power; disciple 0 has 120, disciple 1 is free too,
        // disciple 2 is on the second mission.
        SchoolSavaData school = Start(s =>
        {
            s.eachMissionInfo[0].missionIndex = 1;
            s.eachMissionInfo.Add(new MissionSavaData());
            OnMission(s, 1, 2);
            s.discipleSavaData[1].state = (int)DiscipleState.CANCHOOSE;
        });
        Tap(School + "task_btn");
        Tap(Missions + "UI_MissionItem(Clone)/Dispatch_btn");
        EngineHost.Frame();
        Transform free = EngineHost.FindPath(Chooser + "Scroll/Viewport/Content").transform;
        Assert.Equal(new[] { "大师兄", "二师姐" }, Enumerable.Range(0, free.childCount).Select(i => free.GetChild(i).Find("Name_txt").GetComponent<Text>().text));

        Tap(Chooser + "UI_MissionItem/Begin_btn");
        Assert.Equal("当前没有选派弟子", Tip);
        Tap(free.GetChild(0));
        Tap(Chooser + "UI_MissionItem/Begin_btn");
        Assert.Equal("战力不足", Tip);
        Tap(free.GetChild(0));
        Assert.Equal("人数已满", Tip);
        Assert.Equal(0, school.eachMissionInfo[0].missionState);
        Assert.Equal((int)DiscipleState.CANCHOOSE, school.discipleSavaData[0].state);

        // With the stronger disciple the mission starts, and its save holds the start time.
        Tap(Chooser + "UI_MissionItem/MissionPerson/HeadIcon_img(Clone)");
        Tap(Enumerable.Range(0, free.childCount).Select(free.GetChild).First(item => item.Find("Name_txt").GetComponent<Text>().text == "二师姐"));
        Tap(Chooser + "UI_MissionItem/Begin_btn");
        Assert.Equal(1, Saved.eachMissionInfo[0].missionState);
        Assert.NotEqual("0", Saved.eachMissionInfo[0].missionBeginTime);
    }

    [Fact]
    public void MissionIsCollectedOnlyWhenItsTimeIsUpAndRefreshStopsAtTheDailyLimit()
    {
        SchoolSavaData school = Start(s =>
        {
            OnMission(s, 0, 0);
            s.dailyRefreshMissionCount = MonoSinglton<SchoolManager>.Instance.data.maximumDailyRefreshMissionCount;
        });
        Tap(School + "task_btn");

        Assert.False(EngineHost.Click(EngineHost.FindPath(Missions + "UI_MissionItem(Clone)/Get_btn")));
        Assert.False(EngineHost.Click(EngineHost.FindPath(School + "MissionPanel/RefreshMission_btn")));
        Assert.Equal("今日刷新次数已用完", EngineHost.FindPath(School + "refreshCount_txt").GetComponent<Text>().text);
        Assert.Single(school.eachMissionInfo);
        Assert.False(EngineHost.FindPath(School + "awardInfoPanel").activeSelf);
    }
}
