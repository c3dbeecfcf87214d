/*
 * Describes one enemy as an editor asset: its identity, model, level, type, portrait, an optional
 * gear piece attached to a bone, health, attack, skills, and the experience and money awarded on
 * defeat.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu]
public class EnemyData : ScriptableObject
{
    [Header("敌人UID")]
    public string Identity;
    [Header("敌人模型(必须有)")] 
    public GameObject EnemyModel;
    [Header("敌人等级")] 
    public int EnemyLevel;
    [Header("敌人类型")] 
    public EnemyType enemyType;
    [Header("敌人头像")] 
    public Sprite HeadIcon;
    [Header("挂件数据")] 
    public GearData gearData;
    [Header("血量")] 
    public int Health;
    [Header("攻击力")] 
    public int Attack;
    /// <summary>
    /// The string list stays serialized but hidden in the inspector; enemySkillList is the one
    /// shown for editing.
    /// </summary>
    [Header("技能列表")]
    [HideInInspector]
    public List<string> SkillList;
    [Header("技能列表")]
    public List<EnemySkill> enemySkillList = new List<EnemySkill>();
    [Header("奖励经验")]
    public int rewardExp;
    /// <summary>
    /// ulong allows money rewards beyond the int range.
    /// </summary>
    [Header("奖励金钱")]
    public ulong rewardMoney;
    

    [Serializable]
    public class GearData
    {
        [Header("挂件Prefab")] 
        public GameObject gearObj;
        [Header("挂件骨骼")] 
        public string gearFollowBone;
        [Header("挂件位置偏移")] 
        public Vector3 localPositionOffset;
    }
    
     [Serializable]
    public class EnemySkill
    {
        [Header("技能ID")]
        public string SkillIdentity;
        [Header("技能Icon")]                
        public Sprite SkillIcon;
        [Header("是否在挑战模式特殊显示")]
        public bool SpecialInChallengeMode;
        [Header("技能Buff")]
        public BuffData buffData;
        /// <summary>
        /// Defaults to 1, a neutral multiplier.
        /// </summary>
        [Header("技能攻击力倍率")]
        public float SkillRate = 1;
    }

    public enum EnemyType
    {
        Snotlings,
        Boss
    }

}
