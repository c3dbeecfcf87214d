/*
 * Hands out enemy identities for the current level's spawn list and counts snotling kills.
 * LoadSpawnData resets all counters, looks up the SpawnData by identity, and counts the entries
 * whose enemy type is Snotlings. GetCurrentEnemyUID returns the entries in order and wraps around.
 * KillSnotling increments a counter that isKillAllSnotling compares with the snotling total. The
 * distance and heap getters return 0 until data is loaded, but the Only* checks need loaded data.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class SpawnManager : MonoSinglton<SpawnManager>
{
    /// <summary>
    /// Index of the next entry that GetCurrentEnemyUID will return.
    /// </summary>
    int spawnCount; //刷怪进度

    SpawnData curSpawndata; //当前刷新数据

    int killSnotlingCount = 0; //击败的小怪个数

    int _snotlingsCount;

    public int CurSpawnCount { get { return spawnCount; } }

    public int TotalSpawnCount
    {
        get
        {
            if (curSpawndata != null)
            {
                return curSpawndata.spawnList.Count;
            }

            return 0;
        }
    }
    
    public void KillSnotling()
    {
        killSnotlingCount++;
    }

    public bool isKillAllSnotling()
    {
        // Uses exact equality, so the result is true before any data is loaded (0 == 0), and it
        // stays false if kills ever pass the total.
        return killSnotlingCount == SnotlingsCount;
    }

    public void Reset()
    {
        spawnCount = 0;
        killSnotlingCount = 0;
        _snotlingsCount = 0;
    }

    /// <summary>
    /// 获取小怪总数
    /// </summary>
    public int SnotlingsCount => _snotlingsCount;

    public void LoadSpawnData(string spawnIdentity)
    {
        Reset();
        curSpawndata = MonoSinglton<GameConfigMgr>.Instance
            .FindSpawnData(spawnIdentity);

        // Assumes FindSpawnData found an entry; a null result throws here.
        Debug.Log("加载刷怪 = " + curSpawndata.Identity);

        _snotlingsCount = 0;
        foreach (var spawn in curSpawndata.spawnList)
        {
            var enemy = MonoSinglton<GameConfigMgr>.Instance.FindEnemyDataByUid(spawn.EnemyIdentity);

            if (enemy.enemyType == EnemyData.EnemyType.Snotlings)
            {
                _snotlingsCount++;
            }
        }
    }

    public float MinSpawnDistance
    {
        get
        {
            if (curSpawndata != null)
            {
                return curSpawndata.MinDistance2PC;
            }

            return 0;
        }
    }

    public float MaxSpawnDistance
    {
        get
        {
            if (curSpawndata != null)
            {
                return curSpawndata.MaxDistance2PC;
            }

            return 0;
        }
    }

    public float SpawnHeap
    {
        get
        {
            if (curSpawndata != null)
            {
                return curSpawndata.SpawnHeap;
            }

            return 0;
        }
    }

    /// <summary>
    /// 获取下一个怪物的UID
    /// </summary>
    /// <returns></returns>
    public string GetCurrentEnemyUID()
    {
        if (curSpawndata != null)
        {
            // Wraps around. With 3 entries, successive calls return entries 0, 1, 2, 0, …
            if (spawnCount >= curSpawndata.spawnList.Count)
            {
                spawnCount = 0; //循环刷
            }
            string enemyUid = curSpawndata.spawnList[spawnCount].EnemyIdentity;
            spawnCount++;
            return enemyUid;
        }

        return null;
    }

    public bool isCurSpawnEnd()
    {
        // True right after the last entry is handed out. With 3 entries, spawnCount is 3 after the
        // third call. The fourth call wraps to entry 0, leaves spawnCount at 1, and this becomes
        // false again. It is also true when nothing is loaded, since both counts are 0.
        return CurSpawnCount == TotalSpawnCount;
    }
    
    public bool isEnemyMixed()
    {
        // Mixed only when the list has both a Boss and a Snotlings entry. An empty list makes both
        // checks true, so it is not mixed.
        return !OnlyContainBoss() && !OnlyContainSnotlings();
    }

    /// <summary>
    /// 是否只有小怪
    /// </summary>
    /// <returns></returns>
    public bool OnlyContainSnotlings()
    {
        // Only Boss entries make this false; other enemy types are ignored. curSpawndata must be
        // loaded first.
        foreach (var spawn in curSpawndata.spawnList)
        {
            var enemy = MonoSinglton<GameConfigMgr>.Instance.FindEnemyDataByUid(spawn.EnemyIdentity);
            if (enemy.enemyType == EnemyData.EnemyType.Boss)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 是否只有Boss
    /// </summary>
    /// <returns></returns>
    public bool OnlyContainBoss()
    {
        foreach (var spawn in curSpawndata.spawnList)
        {
            var enemy = MonoSinglton<GameConfigMgr>.Instance.FindEnemyDataByUid(spawn.EnemyIdentity);
            if (enemy.enemyType == EnemyData.EnemyType.Snotlings)
            {
                return false;
            }
        }

        return true;
    }
}
