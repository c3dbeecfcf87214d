using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Designer data for one wave of enemies: the spawn order and where and how often minions appear.
/// </summary>
[CreateAssetMenu]
public class SpawnData : ScriptableObject
{
    [Header("刷怪UID")]
    public string Identity;
    [Header("刷怪列表")]
    public List<SpawnOnce> spawnList = new List<SpawnOnce>();
    [Header("离玩家最近距离")]
    public float MinDistance2PC;
    [Header("离玩家最远距离")]
    public float MaxDistance2PC;
    [Header("刷怪间隔")]
    public float SpawnHeap;

    [Serializable]
    public class SpawnOnce
    {
        [Header("敌人UID")]
        public string EnemyIdentity;
        [Header("是否在挑战预览中显示")]
        public bool ShowChallengePreview;
    }
}
