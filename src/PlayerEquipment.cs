using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// 玩家拥有的一件装备
/// Saved as "identity,quality,level", with a fourth field "lock" while the piece is locked. The
/// quality and level can be changed in place (upgrade, advance, restore), so qualitySetup and
/// levelSetup are looked up from them on every read.
/// </summary>
public class PlayerEquipment
{
    private const string LOCK_MARK = "lock";

    public EquipmentData equipmentData { get; private set; }

    public QualityLevel qualityLevel;

    /// <summary>
    /// Starts at 1; the highest level of a quality is the last entry of its levelSetUps.
    /// </summary>
    public int equipmentLevel;

    public bool isLock { get; private set; }

    public EquipmentData.QualitySetup qualitySetup
    {
        get
        {
            return equipmentData.FindQualityByLevel(qualityLevel);
        }
    }

    /// <summary>
    /// Null (with an error log) when the current quality has no row for the current level.
    /// </summary>
    public EquipmentData.LevelSetUp levelSetup
    {
        get
        {
            return equipmentData.FindLevelSetUp(qualityLevel, equipmentLevel);
        }
    }

    /// <summary>
    /// 从存档字符串读取
    /// Fields after the third other than "lock" are ignored; a claimed free treasure entry carries
    /// a fourth field "1" and reads as unlocked.
    /// </summary>
    public PlayerEquipment(string saveString)
    {
        string[] fields = saveString.Split(',');
        SetEquipmentData(fields[0]);
        qualityLevel = (QualityLevel)Enum.Parse(typeof(QualityLevel), fields[1]);
        equipmentLevel = int.Parse(fields[2]);
        isLock = fields.Length > 3 && fields[3] == LOCK_MARK;
    }

    public PlayerEquipment(string identity, QualityLevel quality, int level = 1)
    {
        SetEquipmentData(identity);
        qualityLevel = quality;
        equipmentLevel = level;
        isLock = false;
    }

    private void SetEquipmentData(string identity)
    {
        equipmentData = MonoSinglton<GameConfigMgr>.Instance.FindEquipmentData(identity);
        if (equipmentData == null)
        {
            Debug.LogError("找不到装备数据 = " + identity);
        }
    }

    public string ToSaveString()
    {
        string saveString = equipmentData.Identity + "," + qualityLevel + "," + equipmentLevel;
        if (isLock)
        {
            saveString += "," + LOCK_MARK;
        }
        return saveString;
    }

    public void setLock(bool isLock)
    {
        this.isLock = isLock;
    }

    private int GetMaxLevel()
    {
        var levelSetUps = qualitySetup.levelSetUps;
        return levelSetUps[levelSetUps.Count - 1].equimentLevel;
    }

    /// <summary>
    /// 是否可以升级或进阶
    /// True below the highest level of the quality, or at it when the next quality is configured.
    /// </summary>
    public bool CanLvUp()
    {
        if (equipmentLevel < GetMaxLevel())
        {
            return true;
        }
        QualityLevel nextQuality = qualityLevel + 1;
        return qualityLevel < QualityLevel.Gold && equipmentData.qualitySetups.Exists(setup => setup.qualityLevel == nextQuality);
    }

    /// <summary>
    /// 材料是否足够升级或进阶
    /// Upgrading needs the next level's iron; advancing needs the next quality's iron and
    /// blueprints.
    /// </summary>
    public bool MatMeetLvUp()
    {
        if (!CanLvUp())
        {
            return false;
        }
        int equipMat = MonoSinglton<GameManager>.Instance.getEquipMat();
        if (equipmentLevel < GetMaxLevel())
        {
            return equipMat >= equipmentData.FindLevelSetUp(qualityLevel, equipmentLevel + 1).needIronMat;
        }
        EquipmentData.QualitySetup nextQualitySetup = equipmentData.FindQualityByLevel(qualityLevel + 1);
        return equipMat >= nextQualitySetup.upNeedMat
            && Singlton<BlueprintManager>.Instance.CanCostBlueprint(equipmentData.equipmentTpye, nextQualitySetup.qualityLevel, nextQualitySetup.upNeedBlueprint);
    }

    /// <summary>
    /// 品级图标, indexed by the quality's integer value
    /// </summary>
    public Sprite getQualitySprite()
    {
        return MonoSinglton<GameConfigMgr>.Instance.gameConfig.QualityIcon[(int)qualityLevel];
    }

    /// <summary>
    /// 奖励卡片的品级边框: quality + 1 capped at 4, the same frames as the other reward cards.
    /// </summary>
    public Sprite getQualityBgSprite()
    {
        int index = Math.Min((int)qualityLevel + 1, 4);
        return Resources.Load<Sprite>("UI/Skill/UI_Skills_frame_" + index);
    }

    /// <summary>
    /// The effects of the current quality and level; empty when that row is missing.
    /// </summary>
    private List<EquipmentData.EquipmentEffect> GetEffects()
    {
        var setup = levelSetup;
        if (setup == null)
        {
            return new List<EquipmentData.EquipmentEffect>();
        }
        return setup.equipmentEffects;
    }

    /// <summary>
    /// Sums the first parameter of every effect of the type.
    /// </summary>
    private float GetEffectSum(EquipmentData.EffectType effectType)
    {
        float sum = 0;
        foreach (var effect in GetEffects())
        {
            if (effect.effectType == effectType)
            {
                sum += float.Parse(effect.effectParams[0], CultureInfo.InvariantCulture);
            }
        }
        return sum;
    }

    public float GetAtkAddtion()
    {
        return GetEffectSum(EquipmentData.EffectType.AtkAddition);
    }

    public float GetHpAddtion()
    {
        return GetEffectSum(EquipmentData.EffectType.HpAddition);
    }

    public float GetHealAddtion()
    {
        return GetEffectSum(EquipmentData.EffectType.HealAddition);
    }

    public float GetMoneyAddtion()
    {
        return GetEffectSum(EquipmentData.EffectType.MoneyAddition);
    }

    public float GetDoubleAddtion()
    {
        return GetEffectSum(EquipmentData.EffectType.DoubleAddition);
    }

    public float GetCriticalDmgEnhance()
    {
        return GetEffectSum(EquipmentData.EffectType.EnhanceCriticalDmg);
    }

    /// <summary>
    /// The first parameter names the buff; "paidu" carries no value and adds nothing.
    /// </summary>
    public int GetBuffRoundEnhance(CBuffType cBuffType)
    {
        int addtion = 0;
        foreach (var effect in GetEffects())
        {
            if (effect.effectType == EquipmentData.EffectType.EnhanceBuffRound
                && effect.effectParams[0] == cBuffType.ToString() && effect.effectParams[1] != null)
            {
                addtion += int.Parse(effect.effectParams[1]);
            }
        }
        return addtion;
    }

    public float GetBuffValueEnhance(CBuffType cBuffType)
    {
        float addtion = 0;
        foreach (var effect in GetEffects())
        {
            if (effect.effectType == EquipmentData.EffectType.EnhanceBuffValue
                && effect.effectParams[0] == cBuffType.ToString() && effect.effectParams[1] != null)
            {
                addtion += float.Parse(effect.effectParams[1], CultureInfo.InvariantCulture);
            }
        }
        return addtion;
    }

    /// <summary>
    /// The first parameter is "GroupType,index" with the index counted from 1, as in CEquipment.
    /// </summary>
    private float GetGroupSkillEnhance(EquipmentData.EffectType effectType, SkillGroupData.GroupType groupType, int groupIndex)
    {
        string identity = groupType.ToString() + "," + (groupIndex + 1);
        float enhance = 0;
        foreach (var effect in GetEffects())
        {
            if (effect.effectType == effectType && effect.effectParams[0] == identity)
            {
                enhance += float.Parse(effect.effectParams[1], CultureInfo.InvariantCulture);
            }
        }
        return enhance;
    }

    public float GetGroupSkillAtkEnhance(SkillGroupData.GroupType groupType, int groupIndex)
    {
        return GetGroupSkillEnhance(EquipmentData.EffectType.EnhanceSkillAtk, groupType, groupIndex);
    }

    public float GetGroupSkillHpEnhance(SkillGroupData.GroupType groupType, int groupIndex)
    {
        return GetGroupSkillEnhance(EquipmentData.EffectType.EnhanceSkillHp, groupType, groupIndex);
    }

    /// <summary>
    /// 是否有强驱散: an EnhanceBuffValue effect on the paidu buff, as CEquipment checks the set
    /// effects.
    /// </summary>
    public bool GetQiangQuSan()
    {
        foreach (var effect in GetEffects())
        {
            if (effect.effectType == EquipmentData.EffectType.EnhanceBuffValue && effect.effectParams[0] == CBuffType.paidu.ToString())
            {
                return true;
            }
        }
        return false;
    }
}
