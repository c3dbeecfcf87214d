/*
 * Gathers the equipment-style effects granted by unlocked school disciples into a static cache,
 * and turns that cache into stat multipliers. OnSchoolChange rebuilds the cache and then tells the
 * player's status to recalculate. Each getter rereads the cache at call time, so values only
 * change after OnSchoolChange. Percentage effects of the same kind add up rather than multiply.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class SchoolHelper 
{
    /// <summary>
    /// Empty until the first OnSchoolChange, so every getter returns its neutral value before then.
    /// </summary>
    static List<EquipmentData.EquipmentEffect> schoolEffects = new List<EquipmentData.EquipmentEffect>();
    public static void OnSchoolChange()
    {
        schoolEffects = GetSchoolEffects();
        // The cache is rebuilt first, so the status recalculation reads the new effects.
        BattleManager.Instance.playerCtl.Status.onSchoolChange();
    }

    static List<EquipmentData.EquipmentEffect> GetSchoolEffects()
    {
        var effects = new List<EquipmentData.EquipmentEffect>();
        var disciples = MonoSinglton<SchoolManager>.Instance.data.disciple;
        var schoolLevelData = MonoSinglton<GameManager>.Instance.GetAdditionData().schoolData;
        // Save entries are matched to disciples by array position. discipleSavaData must have at
        // least as many entries as disciples.
        for (int i = 0; i < disciples.Length; i++)
        {
            // A disciple contributes only when its saved state is above 0 and its level has
            // reached unlockSkillLevel.
            if (schoolLevelData.discipleSavaData[i].state > 0 && schoolLevelData.discipleSavaData[i].level >= disciples[i].unlockSkillLevel)
            {
                foreach (var effect in disciples[i].skill)
                {
                    // Invalid entries are dropped, so the getters never see empty skill slots.
                    if(effect.effectType != EquipmentData.EffectType.Invalid)
                    {
                        Debug.Log("School Add effect => " + effect.effectType + " = " + effect.effectParams[0]);
                        effects.Add(effect);
                    }
                }
            }
        }
        return effects;
    }

    public static float GetTotalAtkAddtion()
    {
        var effectRate = 1.0f;
        foreach (var effect in schoolEffects)
        {
            if (effect.effectType == EquipmentData.EffectType.AtkAddition)
            {
                // Bonuses add: two entries "0.1" and "0.2" give 1.0 + 0.1 + 0.2 = 1.3.
                effectRate += float.Parse(effect.effectParams[0], CultureInfo.InvariantCulture);
            }
        }
        return effectRate;
    }

    public static float GetTotalHpAddtion()
    {
        var effectRate = 1.0f;
        foreach (var effect in schoolEffects)
        {
            if (effect.effectType == EquipmentData.EffectType.HpAddition)
            {
                effectRate += float.Parse(effect.effectParams[0], CultureInfo.InvariantCulture);
            }
        }
        return effectRate;
    }

    public static float GetGroupSkillAtkEnhance(SkillGroupData.GroupType groupType, int groupIndex)
    {
        // Rebuilds the "GroupType,n" key with a 1-based n, the same format EquipmentHelper parses.
        // An exact string match is required, so extra spaces in the data would not match.
        string skillKey = groupType.ToString() + "," + (groupIndex + 1);
        var effectRate = 1.0f;
        foreach (var effect in schoolEffects)
        {
            if (effect.effectType == EquipmentData.EffectType.EnhanceSkillAtk && effect.effectParams[0] == skillKey)
            {
                effectRate += float.Parse(effect.effectParams[1], CultureInfo.InvariantCulture);
            }
        }
        return effectRate;
    }
    public static float GetGroupSkillHpEnhance(SkillGroupData.GroupType groupType, int groupIndex)
    {
        string skillKey = groupType.ToString() + "," + (groupIndex + 1);
        var effectRate = 1.0f;
        foreach (var effect in schoolEffects)
        {
            if (effect.effectType == EquipmentData.EffectType.EnhanceSkillHp && effect.effectParams[0] == skillKey)
            {
                effectRate += float.Parse(effect.effectParams[1], CultureInfo.InvariantCulture);
            }
        }
        return effectRate;
    }

    /// <summary>
    /// The remaining getters ignore their arguments and return neutral constants: 1 for this
    /// multiplier and 0 for the additive bonuses.
    /// </summary>
    public static float GetHealAddtion()
    {
        return 1.0f;
    }

    public static float GetDoubleAddtion()
    {
        return 0f;
    }

    public static float GetMoneyAddtion()
    {
        return 0f;
    }

    public static int GetBuffRoundEnhance(CBuffType cBuffType)
    {
        return 0;
    }

    public static float GetBuffValueEnhance(CBuffType cBuffType)
    {
        return 0f;
    }

    public static float GetCriticalDmgEnhance()
    {
        return 0f;
    }
}
