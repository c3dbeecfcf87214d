/*
 * Keeps a per-player count of blueprints keyed first by equipment type and then by quality level,
 * stored in the game manager's additional save data as "type,quality,count" strings. Every change
 * to a count goes through GainBlueprint or CostBlueprint, which save at once and ask the main UI
 * to recheck equipment upgrades. Load rebuilds the cache by replaying each saved entry through
 * GainBlueprint.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class BlueprintManager : Singlton<BlueprintManager>
{
    /// <summary>
    /// Loads right after base initialization, so the cache holds the saved counts before any other
    /// member reads it.
    /// </summary>
    protected override void Init()
    {
        base.Init();
        Load( MonoSinglton<GameManager>.Instance.GetAdditionData().blueprints);
    }
    //第一个key 装备种类
    public Dictionary<EquipmentData.EquipmentTpye, Dictionary<QualityLevel, int>> blueprintCache = 
        new Dictionary<EquipmentData.EquipmentTpye, Dictionary<QualityLevel, int>>();


    /// <summary>
    /// Clears the cache first so that a repeated load does not add onto old counts; two saved
    /// entries for the same type and quality are summed.
    /// </summary>
    public void Load(List<string> saveData)
    {
        //清空缓存
        blueprintCache.Clear();

        foreach (var data in saveData)
        {
            var sc = data.Split(',');
            // Each entry needs at least three comma-separated fields: two enum member names and an
            // integer. Enum.Parse and int.Parse throw on anything else, which stops the load
            // partway through.
            EquipmentData.EquipmentTpye equipmentTpye = (EquipmentData.EquipmentTpye)Enum.Parse(typeof(EquipmentData.EquipmentTpye), sc[0]);
            QualityLevel qualityLevel = (QualityLevel)Enum.Parse(typeof(QualityLevel), sc[1]);
            int count = int.Parse(sc[2]);
            // Passing init as true skips the guide check. Each call still saves, which assigns a
            // fresh list from ToSaveData to the stored field while this loop keeps walking the old
            // list reference.
            GainBlueprint(equipmentTpye, qualityLevel, count, true);
        }
    }

    /// <summary>
    /// Flattens the nested dictionaries into one string per type and quality pair; for example, a
    /// type holding White and Green entries yields two lines that both start with that type's name.
    /// </summary>
    public List<string> ToSaveData()
    {
        List<string> res = new List<string>();

        foreach (var item in blueprintCache)
        {
            string a = item.Key.ToString();
            foreach (var temp in item.Value)
            {
                string b = temp.Key.ToString();
                string content = $"{a},{b},{temp.Value}";
                res.Add(content);
            }
        }
        return res;
    }

    public void Save()
    {
        MonoSinglton<GameManager>.Instance.GetAdditionData().blueprints = ToSaveData();
        MonoSinglton<GameManager>.Instance.Save();
    }

    public void GainBlueprint(EquipmentData.EquipmentTpye eqType, QualityLevel quType, int count, bool init = false)
    {

        // Creates a missing entry at zero so the addition below always finds its key.
        if (!blueprintCache.ContainsKey(eqType))
        {
            Dictionary<QualityLevel, int> dic = new Dictionary<QualityLevel, int>();
            dic.Add(quType, 0);
            blueprintCache.Add(eqType, dic);
        }
        else if (!blueprintCache[eqType].ContainsKey(quType))
        {
            blueprintCache[eqType].Add(quType, 0);
        }

        var target = blueprintCache[eqType][quType];
        blueprintCache[eqType][quType] = target + count;

        Save();

        if (!init)
        {
            MonoSinglton<GameManager>.Instance.CheckBlueprintGuide();
        }

        MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main").CheckEquipMeetLvUp();
    }

    /// <summary>
    /// Returns 0 for an unknown type or quality instead of throwing.
    /// </summary>
    public int GetBlueprintCount(EquipmentData.EquipmentTpye eqType, QualityLevel quType)
    {
        if (!blueprintCache.ContainsKey(eqType)) return 0;
        if (!blueprintCache[eqType].ContainsKey(quType)) return 0;

        return blueprintCache[eqType][quType];
    }


    /// <summary>
    /// Counts of zero or less succeed without changing anything. Otherwise the count is reduced
    /// only when enough is held, so this method never takes a count below zero, and a failed cost
    /// neither saves nor refreshes the UI.
    /// </summary>
    public bool CostBlueprint(EquipmentData.EquipmentTpye eqType, QualityLevel quType, int count)
    {
        if (count <= 0) return true;

        if (GetBlueprintCount(eqType, quType) >= count)
        {
            var target = blueprintCache[eqType][quType];
            blueprintCache[eqType][quType] = target - count;
            Save();
            MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main").CheckEquipMeetLvUp();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Runs the same checks as CostBlueprint but changes nothing.
    /// </summary>
    public bool CanCostBlueprint(EquipmentData.EquipmentTpye eqType, QualityLevel quType, int count)
    {
        if (count <= 0) return true;

        if (GetBlueprintCount(eqType, quType) >= count)
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Counts distinct type and quality pairs, including pairs spent down to zero, because spending
    /// never removes an entry.
    /// </summary>
    public int GetBlueprintTypeCount()
    {
        int total = 0;
        foreach (var kvp in blueprintCache)
        {
            total += kvp.Value.Count;
        }
        return total;
    }
}
