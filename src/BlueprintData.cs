/*
 * Indexes the editor-configured blueprint entries by equipment type and then by quality level, so
 * that a single lookup returns a blueprint's name, icon and description. Init fills the map from
 * blueprintInfos and must run before FindBlueprintQuality, because the map starts empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu]
public class BlueprintData : ScriptableObject
{
    [Header("图纸配置")]
    public List<BlueprintInfo> blueprintInfos = new List<BlueprintInfo>();

    /// <summary>
    /// Built only by Init and never cleared.
    /// </summary>
    private Dictionary<EquipmentData.EquipmentTpye, Dictionary<QualityLevel, BlueprintQuality>> dataMap = new Dictionary<EquipmentData.EquipmentTpye, Dictionary<QualityLevel, BlueprintQuality>>();

    public void Init()
    {
        foreach (var item in blueprintInfos)
        {
            Dictionary<QualityLevel, BlueprintQuality> qualityData = new Dictionary<QualityLevel, BlueprintQuality>();
            foreach (var quality in item.blueprintQualities)
            {
                // Dictionary.Add throws on a quality listed twice under one type, or on a type
                // listed twice.
                qualityData.Add(quality.qualityLevel, quality);
            }
            // A second call to Init throws here, because the map still holds the first call's
            // keys.
            dataMap.Add(item.equipmentTpye, qualityData);
        }
    }

    public BlueprintQuality FindBlueprintQuality(EquipmentData.EquipmentTpye eqType, QualityLevel quType)
    {
        // Returns null when either key is missing, which includes every call made before Init.
        if (dataMap.ContainsKey(eqType) && dataMap[eqType].ContainsKey(quType))
        {
            return dataMap[eqType][quType];
        }
        return null;
    }
}

/// <summary>
/// One equipment type together with its per-quality blueprint entries.
/// </summary>
[Serializable]
public class BlueprintInfo
{
    public string name;
    [Header("图纸装备类型")]
    public EquipmentData.EquipmentTpye equipmentTpye;
    [Header("图纸品级配置")]
    public List<BlueprintQuality> blueprintQualities;
}
[Serializable]
public class BlueprintQuality
{
    [Header("图纸品级")]
    public QualityLevel qualityLevel;
    [Header("图纸名称")]
    public string Name;
    [Header("图纸图标")]
    public Sprite Icon;
    [Header("图纸描述")]
    public string Description;
}
