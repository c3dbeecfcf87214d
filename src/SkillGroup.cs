using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's progress in one skill group, saved with the player data: the star level and the
/// collected material of each skill, and which skill of the group is active. Star level 0 means
/// the skill is still locked. Only public fields are saved.
/// </summary>
public class SkillGroup
{
    /// <summary>
    /// Skills per group in a new save.
    /// </summary>
    const int DefaultSkillCount = 4;

    public SkillGroupData.GroupType groupType;
    /// <summary>
    /// The active skill of the group, used by every piece of this group.
    /// </summary>
    public int groupIndex;
    public List<int> skillStarLevel = new List<int>();
    public List<int> skillMat = new List<int>();

    private Action<SkillGroupData.GroupType, int> groupIndexCB;

    /// <summary>
    /// A new group with its first skill active; A and B start with it at star 1, C starts locked.
    /// </summary>
    public static SkillGroup GetDefault(SkillGroupData.GroupType type)
    {
        SkillGroup group = new SkillGroup();
        group.groupType = type;
        group.groupIndex = 0;
        for (int i = 0; i < DefaultSkillCount; i++)
        {
            group.skillStarLevel.Add(i == 0 && type != SkillGroupData.GroupType.C ? 1 : 0);
            group.skillMat.Add(0);
        }
        return group;
    }

    private SkillGroupData groupData
    {
        get
        {
            return MonoSinglton<GameConfigMgr>.Instance.FindSkillGroup(groupType);
        }
    }

    /// <summary>
    /// Data of a skill at a star level; without a star level (or below 1) the skill's current
    /// star is used, and a locked skill gives its star 1 data. A star level missing from the
    /// config falls back to the nearest configured one below it.
    /// </summary>
    public SkillGroupData.SingleSkillData GetSingleSkillData(int index, int starLevel = -1)
    {
        if (starLevel < 1)
        {
            starLevel = Mathf.Max(1, GetStarLevel(index));
        }
        SkillGroupData.SingleSkillData best = null;
        SkillGroupData.SingleSkillData lowest = null;
        foreach (var data in groupData.groupSkillDatas)
        {
            if (data.groupIndex != index)
            {
                continue;
            }
            if (data.starLevel <= starLevel && (best == null || data.starLevel > best.starLevel))
            {
                best = data;
            }
            if (lowest == null || data.starLevel < lowest.starLevel)
            {
                lowest = data;
            }
        }
        return best != null ? best : lowest;
    }

    public SkillGroupData.SingleSkillData GetCurrentSingleSkill()
    {
        return GetSingleSkillData(groupIndex);
    }

    public SkillData GetSkillData(int index, int starLevel = -1)
    {
        SkillGroupData.SingleSkillData data = GetSingleSkillData(index, starLevel);
        return data != null ? data.skillData : null;
    }

    /// <summary>
    /// Like GetSkillData, but an index outside the group is clamped into it.
    /// </summary>
    public SkillData GetSkillDataOrDefault(int index)
    {
        index = Mathf.Clamp(index, 0, Mathf.Max(0, SkillCount() - 1));
        return GetSkillData(index);
    }

    public SkillData GetCurrentSkill()
    {
        return GetSkillData(groupIndex);
    }

    public Sprite GetIcon(int index)
    {
        SkillData data = GetSkillDataOrDefault(index);
        return data != null ? data.skillIcon : null;
    }

    public Sprite GetCurrentIcon()
    {
        return GetIcon(groupIndex);
    }

    public int GetStarLevel(int index)
    {
        if (index < 0 || index >= skillStarLevel.Count)
        {
            return 0;
        }
        return skillStarLevel[index];
    }

    /// <summary>
    /// The highest star level configured for the skill.
    /// </summary>
    public int MaxStarLevel(int index)
    {
        int max = 0;
        foreach (var data in groupData.groupSkillDatas)
        {
            if (data.groupIndex == index && data.starLevel > max)
            {
                max = data.starLevel;
            }
        }
        return max;
    }

    public int GetCurMat(int index)
    {
        if (index < 0 || index >= skillMat.Count)
        {
            return 0;
        }
        return skillMat[index];
    }

    /// <summary>
    /// Material needed for the next star level; int.MaxValue at the top star.
    /// </summary>
    public int GetNextNeedMat(int index)
    {
        int starLevel = GetStarLevel(index);
        if (starLevel >= MaxStarLevel(index))
        {
            return int.MaxValue;
        }
        return GetSingleSkillData(index, starLevel + 1).needMat;
    }

    public void GainMat(int index, int count)
    {
        Fill(skillMat, index);
        skillMat[index] += count;
    }

    public bool isGroupUnlock(int index)
    {
        return GetStarLevel(index) > 0;
    }

    public bool canLevelUp(int index)
    {
        int needMat = GetNextNeedMat(index);
        return needMat != int.MaxValue && GetCurMat(index) >= needMat;
    }

    /// <summary>
    /// Raises the skill one star and spends the material for it (down to 0 when short, as when a
    /// reward unlocks a skill); nothing happens at the top star.
    /// </summary>
    public void SkillLevelUp(int index)
    {
        int needMat = GetNextNeedMat(index);
        if (needMat == int.MaxValue)
        {
            return;
        }
        Fill(skillMat, index);
        Fill(skillStarLevel, index);
        skillMat[index] = Mathf.Max(0, skillMat[index] - needMat);
        skillStarLevel[index]++;
    }

    /// <summary>
    /// Makes another skill of the group the active one and tells the listeners.
    /// </summary>
    public void ChangeGroupIndex(int index)
    {
        groupIndex = index;
        if (groupIndexCB != null)
        {
            groupIndexCB(groupType, index);
        }
    }

    /// <summary>
    /// Brings a star level above the configured maximum back to it; true when the skill is at the
    /// top star.
    /// </summary>
    public bool CheckMaxLevel(int index)
    {
        int max = MaxStarLevel(index);
        if (index >= 0 && index < skillStarLevel.Count && skillStarLevel[index] > max)
        {
            skillStarLevel[index] = max;
        }
        return GetStarLevel(index) >= max;
    }

    public void AddGroupIndexCB(Action<SkillGroupData.GroupType, int> cb)
    {
        groupIndexCB += cb;
    }

    private int SkillCount()
    {
        int count = 0;
        foreach (var data in groupData.groupSkillDatas)
        {
            count = Mathf.Max(count, data.groupIndex + 1);
        }
        return count;
    }

    /// <summary>
    /// Grows a saved list so that index is valid (older saves may be shorter).
    /// </summary>
    private static void Fill(List<int> list, int index)
    {
        while (list.Count <= index)
        {
            list.Add(0);
        }
    }
}
