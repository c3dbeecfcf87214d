/// <summary>
/// 每日任务数据（这部分是可以变化的数据，静态数据在表格里）
/// </summary>
public class DailyMissionData
{
    public DailyMissionType dailyMissionType;
    public int completeCounter;
    /// <summary>
    /// This data is stored under DailyMissionData.state and must match MissionState values.
    /// </summary>
    public int state;//0 未完成 1 已完成 2 已领奖
}
