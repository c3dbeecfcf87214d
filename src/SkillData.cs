using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Designer data for one skill: names, icon, the state that plays it and its attack distance.
/// </summary>
[CreateAssetMenu]
public class SkillData : ScriptableObject
{
    [Header("技能UID")]
    public string identity;
    [Header("技能名称")]
    public string skillName;
    [Header("技能类型名称")]
    public string skillTypeName;
    [Header("技能图标")]
    public Sprite skillIcon;
    [Header("动画")]
    public string animation;
    /// <summary>
    /// Class name of the state, looked up with Type.GetType; it must be registered in StateSpell.
    /// </summary>
    [Header("状态名")]
    public string stateName;
    [Header("攻击距离")]
    public float attackDistance;
    /// <summary>
    /// How many damage events the state fires; the attack is split evenly over them.
    /// </summary>
    [Header("伤害段数")]
    public int DamageStepCount = 1;
    [Header("是否多段技能")]
    public bool isMultiStepSkill;
    [Header("技能段列表")]
    public List<SkillStep> skillStepList = new List<SkillStep>();

    /// <summary>
    /// One step of a multi-step skill, overriding the skill's animation, distance and state.
    /// </summary>
    [Serializable]
    public class SkillStep
    {
        public string animation;
        public float attackDistance;
        public string stateName;
    }
}
