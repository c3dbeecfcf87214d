/*
 * Holds the editor-authored data for one meridian: its id, name, unlocking scene level, a single
 * effect with raw string parameters, a UI prefab, and the ordered acupoints, each with a required
 * amount and attack and health bonuses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu]
public class AcupointsData: ScriptableObject
{
	public enum EffectType
	{
		Invalid,
		D_AtkDuration,
		D_BonusDuration,
		AutoDuration,
		TreasureAddition,
		D_AtkMulti,
		D_BonusMulti,
        GainAcuEnhance
    }

	[Header("标识")]
	public int uid;
	[Header("经脉名称")]
	public string totalName;
    [Header("经脉解锁关卡")]
    public int unlockSceneLevel;
	[Header("特效数据")]
	public EffectData effectData;
	[Header("穴位数据")]
	public List<Acupoint> acupoints;
	[Header("经脉UI Prefab")]
	public GameObject acupointUI;

	[Serializable]
	public class EffectData
	{
		public EffectType effectType;
		/// <summary>
		/// The parameters are kept as unparsed strings; nothing here interprets them against
		/// effectType.
		/// </summary>
		public string [] effectParams;
	}

	[Serializable]
	public class Acupoint
	{
		[Header("穴位名称")]
		public string acupName;
		[Header("需求真气量")]
		public double needMat;
		[Header("攻击加成")]
		public float atkAddtion;
		[Header("血量加成")]
		public float hpAddtion;   
	}

}
