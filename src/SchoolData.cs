using UnityEngine;

/// <summary>
/// 门派配置
/// disciple and the saved SchoolSavaData.discipleSavaData are read index for index; mission holds
/// every mission a refresh can roll (SchoolManager.AddMission picks from the first 30 by the number
/// of recruited disciples).
/// </summary>
[CreateAssetMenu]
public class SchoolData : ScriptableObject
{
    [Header("任务配置")]
    public MissionStaticData[] mission;
    [Header("弟子配置")]
    public DiscipleStaticData[] disciple;
    [Header("每日刷新任务次数")]
    public int maximumDailyRefreshMissionCount;
    [Header("每次刷新最少添加任务数")]
    public int addMissionCount_minimum;
    [Header("刷新任务冷却时间(秒)")]
    public float missionCutdownTime;
    [Header("看广告减少的任务时间(秒)")]
    public float watchAdReduceTime;
}
