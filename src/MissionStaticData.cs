/*
 * Holds the settings of one sect mission as a serializable record edited in the inspector: how
 * many disciples go, the power they need, how long it runs, what it pays and the experience it
 * grants to the disciples and the sect.
 */
using UnityEngine;

/// <summary>
/// 门派任务配置
/// Only the reward fields of the chosen itemType are read; skillType_small counts from 1.
/// </summary>
[System.Serializable]
public class MissionStaticData
{
    [Header("任务名称")]
    public string missionName;
    [Header("任务人数(1-3)")]
    public int missionPerson;
    [Header("需求战力")]
    public int needFighting;
    [Header("任务时间(秒)")]
    public long time;
    [Header("奖励类型")]
    public ItemType itemType;
    [Header("技能碎片数量")]
    public int skillCount;
    /// <summary>
    /// With skillType_small, this picks one skill inside a skill group. Effect keys in
    /// PlayerEquipment name a skill the same way, as a group type plus an index counted from 1.
    /// </summary>
    [Header("技能组")]
    public SkillGroupData.GroupType skillType_big;
    [Header("技能序号(从1开始)")]
    public int skillType_small;
    [Header("装备数量")]
    public int equipCount;
    [Header("装备标识")]
    public string equipIdentity;
    [Header("装备品质")]
    public QualityLevel equipLevel;
    [Header("金币数量")]
    public int goldCount;
    [Header("铁块数量")]
    public int matCount;
    [Header("弟子获得经验")]
    public int addExp;
    [Header("门派获得经验")]
    public int addTotalExp;
}
