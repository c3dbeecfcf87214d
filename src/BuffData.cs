using System;
using UnityEngine;

/// <summary>
/// A buff given by a skill: its kind and parameters (value first; round-based kinds read the round
/// count from the second entry).
/// </summary>
[Serializable]
public class BuffData
{
    [Header("Buff类型")]
    public CBuffType buffType;
    [Header("Buff参数")]
    public float[] buffParams;
}
