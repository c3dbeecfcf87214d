using UnityEngine;

/// <summary>
/// 七日签到中一天的奖励
/// Only the fields of the chosen signInType are read: Coin uses rewardCount, SkillMat uses
/// groupType, groupIndex (counted from 1) and rewardCount, Equipment uses equipmentIdentity,
/// qualityLevel and rewardCount.
/// </summary>
[System.Serializable]
public class SignInData
{
    [Header("奖励类型")]
    public SignInType signInType;
    [Header("奖励数量")]
    public int rewardCount;
    [Header("武功组")]
    public SkillGroupData.GroupType groupType;
    [Header("武功序号(从1开始)")]
    public int groupIndex;
    [Header("装备标识")]
    public string equipmentIdentity;
    [Header("装备品质")]
    public QualityLevel qualityLevel;

    public enum SignInType
    {
        Coin,//元宝
        SkillMat,//武功碎片
        Equipment//装备
    }
}
