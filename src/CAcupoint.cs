using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The acupoints (经脉) the player has opened and the bonuses they give. Each opened set is a
/// PlayerAcupoint; the getters combine all sets, which give their completion effect once every
/// point of the set is open.
/// </summary>
[RequireComponent(typeof(CControler))]
public class CAcupoint : MonoBehaviour
{
    private List<PlayerAcupoint> playerAcupoints = new List<PlayerAcupoint>();
    private CControler cControler;

    private void Awake()
    {
        cControler = GetComponent<CControler>();
    }

    /// <summary>
    /// 初始化经脉，这里读取的是玩家的经脉存档
    /// </summary>
    public void InitCAcupoionts(List<PlayerAcupoint> list)
    {
        playerAcupoints = new List<PlayerAcupoint>();
        foreach (var item in list)
        {
            playerAcupoints.Add(new PlayerAcupoint(item.uid, item.unlockIndex));
        }
        cControler.Status.onGainAcupoint(this);
    }

    /// <summary>
    /// A fresh list for the save data.
    /// </summary>
    public List<PlayerAcupoint> ToSaveData()
    {
        List<PlayerAcupoint> list = new List<PlayerAcupoint>();
        foreach (var item in playerAcupoints)
        {
            list.Add(new PlayerAcupoint(item.uid, item.unlockIndex));
        }
        return list;
    }

    PlayerAcupoint FindPlayerAcupoint(int acuId)
    {
        foreach (var item in playerAcupoints)
        {
            if (item.uid == acuId)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Opens a point of a set; the caller checks it is the next one (GetAcuNextPointIndex).
    /// </summary>
    public void GainAcupoint(int acuId, int pointIndex)
    {
        PlayerAcupoint acupoint = FindPlayerAcupoint(acuId);
        if (acupoint == null)
        {
            acupoint = new PlayerAcupoint(acuId, pointIndex);
            playerAcupoints.Add(acupoint);
        }
        else
        {
            acupoint.unlockIndex = pointIndex;
        }
        cControler.Status.onGainAcupoint(this);
    }

    /// <summary>
    /// The index of the next point to open in a set; 0 for a set not started.
    /// </summary>
    public int GetAcuNextPointIndex(int acuId)
    {
        PlayerAcupoint acupoint = FindPlayerAcupoint(acuId);
        if (acupoint == null)
        {
            return 0;
        }
        return acupoint.unlockIndex + 1;
    }

    /// <summary>
    /// Multiplier of the double attack: 2 unless a completed set gives a larger one.
    /// </summary>
    public float GetAtkMulti()
    {
        return Largest(2, item => item.GetAtkMulti());
    }

    /// <summary>
    /// Multiplier of the double income: 2 unless a completed set gives a larger one.
    /// </summary>
    public float GetBonusMulti()
    {
        return Largest(2, item => item.GetBonusMulti());
    }

    /// <summary>
    /// Duration multipliers start at 1; a completed set with that effect gives its value.
    /// </summary>
    public float GetAtkDurationMulti()
    {
        return Largest(1, item => item.GetAtkDurationMulti());
    }

    public float GetBonusDurationMulti()
    {
        return Largest(1, item => item.GetBonusDurationMulti());
    }

    public float GetAutoDurationMulti()
    {
        return Largest(1, item => item.GetAutoDurationMulti());
    }

    /// <summary>
    /// The largest value a set gives, or the start value when no set gives more.
    /// </summary>
    float Largest(float start, System.Func<PlayerAcupoint, float> value)
    {
        float multi = start;
        foreach (var item in playerAcupoints)
        {
            multi = Mathf.Max(multi, value(item));
        }
        return multi;
    }

    /// <summary>
    /// Number of completed sets with the meditation effect; GameConfig uses it as a power of 2.
    /// </summary>
    public float GetGainAcuEnhance()
    {
        float enhance = 0;
        foreach (var item in playerAcupoints)
        {
            enhance += item.GetGainAcuEnhance();
        }
        return enhance;
    }

    /// <summary>
    /// Extra chest draws from completed sets with the treasure effect.
    /// </summary>
    public int GetTreasureAddition()
    {
        int addition = 0;
        foreach (var item in playerAcupoints)
        {
            addition += item.GetTreasureAddition();
        }
        return addition;
    }

    /// <summary>
    /// Returns a multiplier that starts at 1, and every opened point adds its attack bonus to it.
    /// </summary>
    public float GetTotalAtkAddtion()
    {
        float multi = 1;
        foreach (var item in playerAcupoints)
        {
            multi += item.GetAtkAddtion();
        }
        return multi;
    }

    public float GetTotalHpAddtion()
    {
        float multi = 1;
        foreach (var item in playerAcupoints)
        {
            multi += item.GetHpAddtion();
        }
        return multi;
    }
}
