using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Player data the jobs keep: a piece of equipment lives in the bag as its save string, and a
/// disciple is recruited and sent on a mission.
/// </summary>
public class DataTests
{
    [Fact]
    public void EquipmentKeepsQualityLevelAndLockThroughItsSaveString()
    {
        EngineHost.Reset();
        new GameObject("GameConfigMgr").AddComponent<GameConfigMgr>();

        PlayerEquipment equipment = new PlayerEquipment("Equip_Sword", QualityLevel.Purple, 3);
        // An unlocked piece has three fields; the free treasure marks a claimed entry with a fourth.
        Assert.Equal(3, equipment.ToSaveString().Split(',').Length);
        equipment.setLock(true);

        PlayerEquipment loaded = new PlayerEquipment(equipment.ToSaveString());
        Assert.Equal(QualityLevel.Purple, loaded.qualityLevel);
        Assert.Equal(3, loaded.equipmentLevel);
        Assert.True(loaded.isLock);
        Assert.Equal(equipment.ToSaveString(), loaded.ToSaveString());
        Assert.Equal(equipment.levelSetup.equipmentEffects[0].effectParams[0], loaded.levelSetup.equipmentEffects[0].effectParams[0]);

        Assert.False(new PlayerEquipment(new PlayerEquipment("Equip_Sword", QualityLevel.Green, 1).ToSaveString() + ",1").isLock);
    }

    [Fact]
    public void DiscipleIsRecruitedThenSentOnAMission()
    {
        // A new player through the opening to the main screen, where the battle runs.
        TestGame.Build(TestGame.NewSave());
        Assert.True(TestGame.PlayOpening(() => TestGame.Screen<UI_Main>("UI_Main") != null, 30));
        EngineHost.Frame();
        SchoolSavaData school = TestGame.Addition.schoolData;
        DiscipleStaticData disciple = MonoSinglton<SchoolManager>.Instance.data.disciple[1];
        Assert.Equal((int)DiscipleState.NULL, school.discipleSavaData[1].state);
        school.totalExp = disciple.recruitExp;

        UI_SchoolMain schoolMain = MonoSinglton<UIMgr>.Instance.OpenUI<UI_SchoolMain>("");
        EngineHost.Frame();
        Transform cards = schoolMain.disciplePanel.GetComponentInChildren<ScrollRect>().content;
        EngineHost.Click(cards.GetChild(1).Find("Recruit_btn").gameObject);
        Assert.Equal((int)DiscipleState.CANCHOOSE, school.discipleSavaData[1].state);

        // The first mission of a new save takes one disciple; send the recruited one.
        EngineHost.Click(schoolMain.task_btn.gameObject);
        Transform missions = schoolMain.missionPanel.GetComponentInChildren<ScrollRect>().content;
        EngineHost.Click(missions.GetChild(0).Find("Dispatch_btn").gameObject);
        EngineHost.Frame();
        UI_ChooseDisciple choose = schoolMain.GetComponentInChildren<UI_ChooseDisciple>();
        Transform freeDisciples = choose.GetComponentInChildren<ScrollRect>().content;
        Button recruited = freeDisciples.GetComponentsInChildren<Button>()
            .First(item => item.transform.parent == freeDisciples && item.transform.Find("Name_txt").GetComponent<Text>().text == disciple.name);
        EngineHost.Click(recruited.gameObject);
        EngineHost.Click(choose.begin_btn.gameObject);

        Assert.Equal(2, school.discipleSavaData[1].state);
        Assert.Equal(new[] { 1 }, school.eachMissionInfo[0].discipleIndexList);

        // The school is part of the addition save and comes back from it with the mission under way
        // (while the opening guide runs, GameManager itself does not write the save).
        Singlton<SaveDataMgr>.Instance.SavePlayerData(MonoSinglton<GameManager>.Instance.GetAdditionData());
        school = TestGame.SavedAddition.schoolData;
        Assert.Equal(2, school.discipleSavaData[1].state);
        Assert.True(school.eachMissionInfo[0].isTask);
        Assert.Equal(new[] { 1 }, school.eachMissionInfo[0].discipleIndexList);
    }
}
