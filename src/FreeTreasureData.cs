/*
 * Holds an inspector-edited list of free treasure entries. Each entry sets a quality level and can
 * limit the reward to one equipment type or to one equipment identity, using the two flags.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class FreeTreasureData : ScriptableObject
{
    public List<TreasureInfo> TreasureInfos;

    [System.Serializable]
    public class TreasureInfo
    {
        [Header("装备等级")]
        public QualityLevel QualityLevel;
        [Header("是否指定类型")]
        public bool mustInType;
        [Header("指定装备类型")]
        public EquipmentData.EquipmentTpye EquipmentType;
        [Header("是否指定装备")]
        public bool mustInEquipment;
        [Header("装备ID")]
        public string equipIdentity;
    }
}
