/*
 * Editor-created asset that pairs an identity string with a list of effects, each active once its
 * activeCount threshold of pieces is met.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class UnitData : ScriptableObject
{
    [Header("套装标识")]
    public string identity;

    [Header("套装效果")]
    public List<UnitEffect> unitEffects;

    [Serializable]
    public class UnitEffect
    {
        [Header("激活需要件数")]
        public int activeCount;

        [Header("特效效果")]
        public EquipmentData.EquipmentEffect unitEffect;
    }
}
