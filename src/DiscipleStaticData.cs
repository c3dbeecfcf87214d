using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 弟子配置
/// Power is initFighting + level * addFighting. From unlockSkillLevel on, a recruited disciple
/// adds its skill effects to the player, read the same way as equipment effects.
/// </summary>
[System.Serializable]
public class DiscipleStaticData
{
    [Header("弟子名称")]
    public string name;
    [Header("头像")]
    public Sprite headicon;
    [Header("未招募头像")]
    public Sprite unlockIcon;
    [Header("招募需要的门派经验")]
    public int recruitExp;
    [Header("初始战力")]
    public int initFighting;
    [Header("每级增加战力")]
    public int addFighting;
    [Header("每级升级经验")]
    public int addExp;
    [Header("技能解锁等级")]
    public int unlockSkillLevel;
    [Header("弟子技能")]
    public List<EquipmentData.EquipmentEffect> skill;
}
