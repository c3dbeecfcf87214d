using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config of one skill group (A, B or C): every star level of every skill in the group.
/// </summary>
[Serializable]
public class SkillGroupData
{
    /// <summary>
    /// Values are cast to and from int and parsed by name, so A=0, B=1, C=2 must stay.
    /// </summary>
    public enum GroupType
    {
        A,
        B,
        C
    }

    [Header("技能组类型")]
    public GroupType groupType;
    [Header("组内技能(每个技能的每个星级)")]
    public List<SingleSkillData> groupSkillDatas = new List<SingleSkillData>();

    /// <summary>
    /// One star level of one skill of the group.
    /// </summary>
    [Serializable]
    public class SingleSkillData
    {
        [Header("组内技能序号(从0开始)")]
        public int groupIndex;
        [Header("星级(从1开始)")]
        public int starLevel;
        [Header("技能UID")]
        public string skillIdentity;
        [Header("攻击")]
        public float BaseAttack;
        [Header("血量")]
        public float BaseHealth;
        /// <summary>
        /// Skill material needed to reach this star level from the one below; at star 1 it is the
        /// unlock cost.
        /// </summary>
        [Header("升到本星级所需碎片")]
        public int needMat;
        [Header("Buff")]
        public BuffData buffData;

        [NonSerialized]
        public SkillData skillData;

        /// <summary>
        /// Resolves skillIdentity; GameConfig.InitConfig calls it after the skills are loaded.
        /// </summary>
        public void LoadSingleSkillData()
        {
            skillData = MonoSinglton<GameConfigMgr>.Instance.FindSkillData(skillIdentity);
            if (skillData == null)
            {
                Debug.LogError("Skill Group can't find Skill Data, Identity = " + skillIdentity);
            }
        }
    }
}
