/*
 * Runs a timed idle "swap" that is unlocked once the first challenge is passed. BeginSwap records
 * an index into the configured duration list, a start timestamp and an in-progress flag in the
 * additional save data. The remaining-time and done checks read those saved values. EndSwap turns
 * the number of leading passed challenges into an iron amount and a possible blueprint drop, then
 * clears the flag. The result is only returned and is not added to any inventory here.
 */
using System;
using UnityEngine;

public class ChallengeSwapManager : Singlton<ChallengeSwapManager>
{
    /// <summary>
    /// Reward of one finished swap. printCount stays 0 when no blueprint dropped, and in that case
    /// the type and quality fields hold their defaults.
    /// </summary>
    public class SwapResult
    {
        public int IronCount;
        public EquipmentData.EquipmentTpye equipmentTpye;
        public QualityLevel qualityLevel;
        public int printCount;
        public float totalTime;

    }

    /// <summary>
    /// False when there are no challenge results; otherwise it depends only on whether the first
    /// challenge's state has reached Pass.
    /// </summary>
    public bool isUnlockSwap {
        get {
            if (MonoSinglton<GameManager>.Instance.GetAdditionData().challengeResult == null 
                || MonoSinglton<GameManager>.Instance.GetAdditionData().challengeResult.Count == 0)
                return false;
            return MonoSinglton<GameManager>.Instance.GetAdditionData().challengeResult[0] >= (int)ChallengeStepState.Pass;
        }
    }

    
    //Swap用到的几个关键存储变量 challengeSwapDuration challengeSwapTime inChallengeSwap
    //开始交换
    public void BeginSwap(int swapDuration)
    {
        // A locked swap or one already running leaves the saved state untouched, so the start time
        // of a running swap cannot be reset.
        if (!isUnlockSwap) return;
        if (IsInSwap()) return;
        // Stored as an index into SwapDurationSet, not as seconds; the other methods resolve it
        // through the config each time.
        MonoSinglton<GameManager>.Instance.GetAdditionData().challengeSwapDuration = swapDuration;
        // Stored as DateTime.ToBinary text, and GetSwapResteTime reverses this with long.Parse and
        // FromBinary.
        MonoSinglton<GameManager>.Instance.GetAdditionData().challengeSwapTime = UnbiasedTime.Instance.Now().ToBinary().ToString();
        MonoSinglton<GameManager>.Instance.GetAdditionData().inChallengeSwap = true;
        MonoSinglton<GameManager>.Instance.Save();
    }
    
    //交换是否正在进行
    public bool IsInSwap()
    {
        return MonoSinglton<GameManager>.Instance.GetAdditionData().inChallengeSwap;
    }

    //获取交换剩余时间
    public float GetSwapResteTime()
    {
        DateTime beginTime = DateTime.FromBinary(long.Parse(MonoSinglton<GameManager>.Instance.GetAdditionData().challengeSwapTime));
        TimeSpan ts = UnbiasedTime.Instance.Now() - beginTime;
        var rs = (float)ts.TotalSeconds;
        // Remaining seconds are the configured length minus elapsed time, clamped at zero. For
        // example, a 3600-second swap started 1000 seconds ago has 2600 left.
        float residueSec = MonoSinglton<GameConfigMgr>.Instance.gameConfig.ChallengeAsset.SwapDurationSet[MonoSinglton<GameManager>.Instance.GetAdditionData().challengeSwapDuration] - rs;
        return Mathf.Max(0, residueSec);
    }

    //是否交换完毕
    public bool IsSwapDone()
    {
        // The 0.1-second tolerance treats nearly expired swaps as done; a swap that is not running
        // never counts as done.
        return IsInSwap() && GetSwapResteTime() <= 0.1f;
    }
    

    //结束交换
    public SwapResult EndSwap()
    {
        // Each guard returns null without clearing the flag, so a call made too early can be
        // repeated later.
        if (!isUnlockSwap) return null;
        if (!IsInSwap()) return null;
        if (!IsSwapDone()) return null;

        //根据 挑战进度 计算铁
        int unlockIndex = 0;
        int mapIndex = 0;
        int m = 0;
        // Counts the leading challenges whose state is at least Pass. m ends as the state that
        // stopped the loop, or as the last state when every challenge passed, and is passed to the
        // drop as the level index.
        foreach (var mapIndex0 in MonoSinglton<GameManager>.Instance.GetAdditionData().challengeResult)
        {
            if ((m = mapIndex0) < (int)ChallengeStepState.Pass) break;
            unlockIndex++;
            //开放的图纸种类允许在全通过后再掉落一种 故无-1
            mapIndex = unlockIndex;
        }

        // No passed challenge means no reward; the swap also stays marked as running.
        if (unlockIndex <= 0) return null;

        int putMaterialPerHour = 0;
        // Sums the hourly iron of every unlocked challenge, in config order.
        for (int i = 0; i < unlockIndex; i++)
        {
            ChallengeAsset.ChallengeCsv curChallenge = MonoSinglton<GameConfigMgr>.Instance.gameConfig.ChallengeAsset.challengeSet[i];
            putMaterialPerHour += curChallenge.IronMatPerHour;
        }

        float swapDuration = MonoSinglton<GameConfigMgr>.Instance.gameConfig.ChallengeAsset.SwapDurationSet[MonoSinglton<GameManager>.Instance.GetAdditionData().challengeSwapDuration];


        // Converts seconds to hours; iron is hours times the summed rate, truncated. For example,
        // 7200 seconds with rates 10 and 20 gives 2 × 30 = 60.
        float swapHour = swapDuration / (3600);

        SwapResult swapResult = new SwapResult
        {
            IronCount = (int)(swapHour * putMaterialPerHour),
            totalTime = swapDuration
        };

        // Fills the blueprint fields of the same result object in place.
        DropBlueprint(mapIndex, m, swapResult);


        // Cleared only after the reward is computed, so a swap that fails a guard above stays
        // pending.
        MonoSinglton<GameManager>.Instance.GetAdditionData().inChallengeSwap = false;
        MonoSinglton<GameManager>.Instance.Save();


        return swapResult;
    }

    /// <summary>
    /// Previews the iron for a duration index using the same progress count and rate sum as
    /// EndSwap. It does not check the unlock or running state.
    /// </summary>
    public int GetDropIconCount(int swapDuration)
    {
        //根据 挑战进度 计算铁
        int unlockIndex = 0;
        foreach (var mapIndex0 in MonoSinglton<GameManager>.Instance.GetAdditionData().challengeResult)
        {
            if (mapIndex0 < (int)ChallengeStepState.Pass) break;
            unlockIndex++;
        }

        if (unlockIndex <= 0) return 0;


        int putMaterialPerHour = 0;
        for (int i = 0; i < unlockIndex; i++)
        {
            ChallengeAsset.ChallengeCsv curChallenge = MonoSinglton<GameConfigMgr>.Instance.gameConfig.ChallengeAsset.challengeSet[i];
            putMaterialPerHour += curChallenge.IronMatPerHour;
        }

        float duration = MonoSinglton<GameConfigMgr>.Instance.gameConfig.ChallengeAsset.SwapDurationSet[swapDuration];


        float swapHour = duration / (3600);

        return (int)(swapHour * putMaterialPerHour);
    }

    /// <summary>
    /// Walks the drop table from the last row back and takes the first row whose unlockMapindex is
    /// below mapIndex or whose unlockLevelIndex is below lvIndex. It then rolls whether anything
    /// drops, picks a quality from cumulative rates and picks an equipment type as a random integer
    /// from 0 to 3, cast to the enum.
    /// </summary>
    private void DropBlueprint(int mapIndex, int lvIndex, SwapResult swapResult)
    {
        Debug.Log($"mapIndex = {mapIndex},lvIndex = {lvIndex}");
        //掉落图纸
        ChallengeAsset.BlueprintDrop curBlueprintDrop = null;
        var tempBlueprintDrops = MonoSinglton<GameConfigMgr>.Instance.gameConfig.ChallengeAsset.blueprintDrops;

        for (int i = tempBlueprintDrops.Count -1; i >= 0; i--)
        {
            ChallengeAsset.BlueprintDrop temp = tempBlueprintDrops[i];
            if (mapIndex > temp.unlockMapindex)
            {
                curBlueprintDrop = temp;
                break;
            }

            if (lvIndex > temp.unlockLevelIndex)
            {
                curBlueprintDrop = temp;
                break;
            }
        }

        // If no row qualifies, the result keeps zero blueprints and only an error is logged.
        if (curBlueprintDrop == null)
        {
            Debug.LogError("Drop Error , Can't Find Blueprint Drop Info");
            return;
        }

        // A blueprint drops when the roll is below dropRate*100. For example, a dropRate of 0.3
        // drops on rolls 0 to 29.
        if (UnityEngine.Random.Range(0, 100) < curBlueprintDrop.dropRate * 100)
        {
            //进入该分支可以掉落图纸
            swapResult.printCount = 1;

            //随机品级
            float rate = UnityEngine.Random.Range(0f, 1f);
            // Cumulative pick: with rates 0.5, 0.3 and 0.2, a roll of 0.65 passes 0.5 and stops at
            // 0.8, so the second quality wins. If the rates sum below the roll, White stays.
            float tempRate = 0;
            QualityLevel targetLv = QualityLevel.White;
            foreach (var dropInfo in curBlueprintDrop.dropInfos)
            {
                tempRate += dropInfo.DropRate;

                if (rate <= tempRate)
                {
                    targetLv = dropInfo.qualityLevel;
                    break;
                }
            }
            swapResult.qualityLevel = targetLv;

            //随机类型
            swapResult.equipmentTpye = (EquipmentData.EquipmentTpye)UnityEngine.Random.Range(0, 4);
            Debug.Log($"掉落图纸类型 = {swapResult.equipmentTpye},掉落图纸品级 = {swapResult.qualityLevel}");
        }
        else
        {
            Debug.Log("未掉落图纸");
        }
    }
}
