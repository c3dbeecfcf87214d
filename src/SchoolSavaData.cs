using System.Collections.Generic;

/// <summary>
/// 门派存档
/// Times are DateTime.ToBinary values written as text; "0" means not started.
/// </summary>
public class SchoolSavaData
{
    public List<MissionSavaData> eachMissionInfo = new List<MissionSavaData>(); //当前的任务

    public DiscipleSavaData[] discipleSavaData; //弟子,与SchoolData.disciple一一对应

    public string cutdownBeginTime = "0"; //刷新任务冷却开始时间

    public int totalExp; //门派经验

    public bool isFirstEnterSchool = true; //首次进入门派(取名)

    public int dailyRefreshMissionCount; //今日刷新任务次数

    public string schoolName = ""; //门派名
}
