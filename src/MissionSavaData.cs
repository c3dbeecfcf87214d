using System.Collections.Generic;

/// <summary>
/// 门派任务存档
/// </summary>
public class MissionSavaData
{
    public int missionIndex; //SchoolData.mission中的索引

    public int missionState; //0:派遣状态;1:减时间状态;2:领取状态

    public bool isTask; //已派遣

    public string missionBeginTime = "0"; //任务开始时间

    /// <summary>
    /// Starts empty rather than null, so a fresh save lists no disciples.
    /// </summary>
    public List<int> discipleIndexList = new List<int>(); //派遣的弟子

    public int watchAdCount; //看广告减时间的次数
}
