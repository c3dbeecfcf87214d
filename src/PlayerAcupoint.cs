/*
 * Tracks a player's progress through one acupoint set. uid picks the AcupointsData from
 * GameConfigMgr, and unlockIndex is the highest unlocked acupoint. The attack and HP bonuses add
 * up the per-acupoint values up to unlockIndex. The multiplier and flag getters return defaults
 * until every acupoint is unlocked. After that, each uses the set's single effect, but only when
 * the effect type matches that getter.
 */
using System.Globalization;
using UnityEngine;

public class PlayerAcupoint {

    public int uid;
    /// <summary>
    /// -1 means nothing is unlocked; 0 means the first acupoint is unlocked.
    /// </summary>
    public int unlockIndex = -1;

    public PlayerAcupoint() { }

    public PlayerAcupoint(int uid, int unlockIndex) {
        this.uid = uid;
        this.unlockIndex = unlockIndex;
    }

    /// <summary>
    /// Looked up again on every access rather than cached, so each getter call repeats the lookup.
    /// </summary>
    private AcupointsData acupointsData
    {
        get
        {
            return GameConfigMgr.Instance.FindAcupointsData(uid);
        }
    }

    public AcupointsData.Acupoint GetAcupoint(int index)
    {
        // There is no bounds check; an index outside the list throws ArgumentOutOfRangeException.
        return acupointsData.acupoints[index];
    }

    public bool isAllAcuUnlock()
    {
        // True once unlockIndex reaches the last index, so a set of 10 needs unlockIndex 9 or
        // more. For an empty set, Count - 1 is -1, so even the initial -1 counts as fully
        // unlocked.
        return (unlockIndex >= (acupointsData.acupoints.Count - 1));
    }

    public float GetAtkAddtion()
    {
        if (unlockIndex < 0) return 0;
        float fitter = 0;
        // The range is inclusive: unlockIndex 2 adds acupoints 0, 1 and 2. An unlockIndex past the
        // end of the list throws.
        for(int i = 0; i <= unlockIndex;i++)
        {
            fitter += acupointsData.acupoints[i].atkAddtion;
        }
        return fitter;
    }

    public float GetHpAddtion()
    {
        if (unlockIndex < 0) return 0;
        float fitter = 0;
        for (int i = 0; i <= unlockIndex;i++)
        {
            fitter += acupointsData.acupoints[i].hpAddtion;
        }
        return fitter;
    }

    public float GetAtkMulti()
    {
        // Stays 2 unless the set is fully unlocked and its effect is D_AtkMulti.
        float fitter = 2;
        if(!isAllAcuUnlock())
        {
            return fitter;
        }
        if (acupointsData.effectData.effectType == AcupointsData.EffectType.D_AtkMulti)
        {
            // Parsed with the invariant culture, so a value like "2.5" reads the same in locales
            // that use a comma decimal separator.
            fitter = float.Parse(acupointsData.effectData.effectParams[0], CultureInfo.InvariantCulture);
        }
       return fitter;
    }

    public float GetBonusMulti()
    {
        float fitter = 2;
        if (!isAllAcuUnlock())
        {
            return fitter;
        }
        if (acupointsData.effectData.effectType == AcupointsData.EffectType.D_BonusMulti)
        {
            fitter = float.Parse(acupointsData.effectData.effectParams[0], CultureInfo.InvariantCulture);
        }
        return fitter;
    }

    public float GetAutoDurationMulti()
    {
        // The neutral multiplier 1 applies until the set is fully unlocked with a matching effect.
        float fitter = 1;
        if (!isAllAcuUnlock())
        {
            return fitter;
        }
        if (acupointsData.effectData.effectType == AcupointsData.EffectType.AutoDuration)
        {
            fitter = float.Parse(acupointsData.effectData.effectParams[0], CultureInfo.InvariantCulture);
        }
        return fitter;
    }

    public float GetAtkDurationMulti()
    {
        float fitter = 1;
        if (!isAllAcuUnlock())
        {
            return fitter;
        }
        if (acupointsData.effectData.effectType == AcupointsData.EffectType.D_AtkDuration)
        {
            fitter = float.Parse(acupointsData.effectData.effectParams[0], CultureInfo.InvariantCulture);
        }
        return fitter;
    }

    public float GetBonusDurationMulti()
    {
        float fitter = 1;
        if (!isAllAcuUnlock())
        {
            return fitter;
        }
        if (acupointsData.effectData.effectType == AcupointsData.EffectType.D_BonusDuration)
        {
            fitter = float.Parse(acupointsData.effectData.effectParams[0], CultureInfo.InvariantCulture);
        }
        return fitter;
    }

    /// <summary>
    /// Returns 0 or 1. GameConfig uses it as the exponent for 2 or 2.5.
    /// </summary>
    public int GetGainAcuEnhance()
    {
        if (!isAllAcuUnlock())
        {
            return 0;
        }
        if (acupointsData.effectData.effectType == AcupointsData.EffectType.GainAcuEnhance)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Returns 1 only when every acupoint is unlocked and the effect is TreasureAddition.
    /// </summary>
    public int GetTreasureAddition()
    {
        if (!isAllAcuUnlock())
        {
            return 0; 
        }
        if(acupointsData.effectData.effectType == AcupointsData.EffectType.TreasureAddition
            )
        {
            return 1;
        }
        return 0;
    }
}
