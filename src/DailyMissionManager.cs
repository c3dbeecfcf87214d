/*
 * Tracks progress on daily missions whose per-mission state lives in the save data's first fixed
 * part, one entry per mission type at list index type minus 1. Game code reports events through
 * UpdateMissionCounter, and CheckAllMissions promotes missions that reached their configured
 * count. GetDailyMissionReward then turns a finished mission into activity points, and
 * GainActiveReward spends those milestones once each. Changes are written through SaveMissionData,
 * and a daily reset clears counters, states, points and claimed milestones.
 */
using QFramework;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyMissionManager : MonoSinglton<DailyMissionManager>
{
    /// <summary>
    /// These values match the integers stored in DailyMissionData.state.
    /// </summary>
    public enum MissionState
    {
        Unfinished = 0, // 未完成
        Finished = 1, // 已完成
        Got = 2, // 已领取
    }

    /// <summary>
    /// Counts missions that are finished but unclaimed. It is not saved, so it reads 0 until
    /// CheckAllMissions runs.
    /// </summary>
    int finishedMissionCount = 0;//已经完成未领奖的任务数量

    /// <summary>
    /// Pads an older, shorter saved list so that every lookup by type finds its entry.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        //每日任务类型个数
        var fixPart1 = MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1();
        // The number of mission types this code expects; the same constant also bounds the loops
        // in ResetAllDailyMission and CheckAllMissions.
        int total = 16;
        if (fixPart1.dailyMissionDatas.Count < total)
        {
            int originalTotal = fixPart1.dailyMissionDatas.Count;
            for (int i = 0; i < total - originalTotal; i++)
            {
                DailyMissionData data = new DailyMissionData();
                // Appended entries keep the rule that index i holds type i+1. For example, a saved
                // list of 14 gains types 15 and 16.
                data.dailyMissionType = (DailyMissionType)((originalTotal + i) + 1);
                fixPart1.dailyMissionDatas.Add(data);
            }
        }
    }



    /// <summary>
    /// 外部更新每日任务数据的方法
    /// </summary>
    /// <param name="dailyMissionType"></param>
    public void UpdateMissionCounter(DailyMissionType dailyMissionType)
    {
        // Relies on the type-to-index rule set up in Awake.
        int index = (int)dailyMissionType - 1;
        var fixPart1 =  MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1();
        if (index < fixPart1.dailyMissionDatas.Count)
        {
            DailyMissionData data = fixPart1.dailyMissionDatas[index];
            // Only unfinished missions count further events, so finished or claimed missions stop
            // accumulating.
            if (data.state !=(int) MissionState.Unfinished) return;
            data.completeCounter++;
            Debug.Log($"{dailyMissionType} 完成次数 = {data.completeCounter}");
            // Rechecks every mission, not only this one, and saves as part of that check.
            CheckAllMissions();
        }
        else
        {
            Debug.LogError($"Can't Find Daily Mission Type = {dailyMissionType}");
        }
    }

    /// <summary>
    /// 领取奖励
    /// </summary>
    /// <param name="dailyMissionType"></param>
    public bool GetDailyMissionReward(DailyMissionType dailyMissionType)
    {
        int index = (int)dailyMissionType - 1;
        var fixPart1 = MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1();
        if (index < fixPart1.dailyMissionDatas.Count)
        {
            DailyMissionData data = fixPart1.dailyMissionDatas[index];
            // Claiming requires the Finished state, which prevents double claims and claims before
            // completion.
            if (data.state != (int)MissionState.Finished) return false;
            data.state = (int)MissionState.Got;

            // Looks up the reward points in the config table by type; the dictionary indexer
            // throws if the type is missing.
            int rewardPoint = MonoSinglton<GameConfigMgr>.Instance.dailyMissionTable.dailyMissionConfigs[data.dailyMissionType].activeReward;
            fixPart1.dailyActiveCount += rewardPoint;

            SaveMissionData();
            // Keeps the unsaved counter in step without a full recheck.
            finishedMissionCount--;

            //TA数据埋点
            var eventName = "dailytask_accomplish";
            // Sends an analytics event carrying the mission type and the new activity total.
            var eventObj = new Dictionary<string, object>();
            eventObj.Add("task_type", dailyMissionType.ToString());
            eventObj.Add("liveness", fixPart1.dailyActiveCount);
            Tea.onEvent(eventName, eventObj);

            return true;
        }
        else
        {
            Debug.LogError($"Can't Find Daily Mission Type = {dailyMissionType}");
        }

        return false;
    }

    /// <summary>
    /// 重置所有每日任务
    /// </summary>
    public void ResetAllDailyMission()
    {
        //每日任务类型个数
        var fixPart1 = MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1();
        // Resets the first 16 entries back to Unfinished with zero progress.
        int total = 16;
        for (int i = 1; i < total+1; i++)
        {
            int index = i - 1;
            if (index < fixPart1.dailyMissionDatas.Count)
            {
                DailyMissionData data = fixPart1.dailyMissionDatas[index];
                data.completeCounter = 0;
                data.state = (int)MissionState.Unfinished;
            }
        }
        fixPart1.dailyActiveCount = 0;
        // Clears the claimed milestone indices so GainActiveReward can grant them again on the new
        // day.
        fixPart1.dailyActiveReward.Clear();

        finishedMissionCount = 0;

        SaveMissionData();
    }


    public int GetMissionCompleteCount(DailyMissionType type)
    {
        return MonoSinglton<GameConfigMgr>.Instance.dailyMissionTable.dailyMissionConfigs[type].completeCount;
    }
    /// <summary>
    /// 检查单个任务是否达成完成条件
    /// </summary>
    /// <param name="dailyMissionData"></param>
    /// <param name="dailyMissionType"></param>
    /// <returns></returns>
    bool CheckDailyMissionDone(DailyMissionData dailyMissionData,DailyMissionType dailyMissionType)
    {
        int needCount = GetMissionCompleteCount(dailyMissionType);
        // A mission is done once its counter reaches the configured count; for example, 3 events
        // against a count of 3 is done.
        if(dailyMissionData.completeCounter >=needCount)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True while at least one mission awaits claiming, based on the last recount plus later
    /// claims.
    /// </summary>
    public bool hasFinishedMission => finishedMissionCount > 0;

    /// <summary>
    /// 检查是否存在完成的每日任务，更新数据
    /// </summary>
    public void CheckAllMissions()
    {
        var fixPart1 = MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1();
        // Recounted from scratch on every check, so the value cannot drift from the saved states.
        finishedMissionCount = 0;

        //每日任务类型个数
        int total = 16;
        for (int i = 1; i < total+1; i++)
        {
            int index = i - 1;
            if (index < fixPart1.dailyMissionDatas.Count)
            {
                DailyMissionData data = fixPart1.dailyMissionDatas[index];
                //未完成
                if (data.state == (int)MissionState.Unfinished)
                {
                    if (CheckDailyMissionDone(data, data.dailyMissionType))
                    {
                        data.state = (int)MissionState.Finished;
                    }
                }
                // Checked separately so that missions promoted just now and those finished earlier
                // are both counted, while claimed missions are not.
                if(data.state == (int)MissionState.Finished)
                {
                    finishedMissionCount++;
                }
            }
        }

        SaveMissionData();
    }


    public void SaveMissionData()
    {
        Singlton<SaveDataMgr>.Instance.SavePlayerData(MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1());
    }


    /// <summary>
    /// 获取任务的描述
    /// </summary>
    /// <param name="dailyMissionType"></param>
    /// <returns></returns>
    public string GetMissionDes(DailyMissionType dailyMissionType)
    {
        // Builds the display text from the configured count of each type; an unlisted type yields
        // an empty string.
        switch (dailyMissionType)
        {
            case DailyMissionType.PassLevel:
                return $"通过{GetMissionCompleteCount(dailyMissionType)}关";
            case DailyMissionType.PassChanllengeLevel:
                return $"通过{GetMissionCompleteCount(dailyMissionType)}个挑战关卡";
            case DailyMissionType.WaitchStory:
                return $"观看{GetMissionCompleteCount(dailyMissionType)}次剧情";
            case DailyMissionType.ClickDoubleAtk:
                return $"点击{GetMissionCompleteCount(dailyMissionType)}次双倍攻击";
            case DailyMissionType.ClickDoubleBonus:
                return $"点击{GetMissionCompleteCount(dailyMissionType)}次双倍收益";
            case DailyMissionType.GainAcupower:
                return $"进行{GetMissionCompleteCount(dailyMissionType)}次打坐";
            case DailyMissionType.GainAcupoint:
                return $"打通{GetMissionCompleteCount(dailyMissionType)}个穴位";
            case DailyMissionType.SendSchoolStd:
                return $"派遣弟子进行{GetMissionCompleteCount(dailyMissionType)}次任务";
            case DailyMissionType.GainMaxBox:
                return $"领取{GetMissionCompleteCount(dailyMissionType)}次至尊宝箱";
            case DailyMissionType.GainFreeBox:
                return $"领取{GetMissionCompleteCount(dailyMissionType)}次免费宝箱";
            case DailyMissionType.GainFreeCoin:
                return $"领取{GetMissionCompleteCount(dailyMissionType)}次五十元宝";
            case DailyMissionType.EnhanceEquipment:
                return $"强化{GetMissionCompleteCount(dailyMissionType)}次装备";
            case DailyMissionType.Block:
                return $"成功格挡{GetMissionCompleteCount(dailyMissionType)}次";
            case DailyMissionType.WatchAD:
                return $"观看{GetMissionCompleteCount(dailyMissionType)}次广告";
            case DailyMissionType.NewSkillUpBox:
                return $"顿悟{GetMissionCompleteCount(dailyMissionType)}次";
            case DailyMissionType.RandomMoneyBox:
                return $"服用{GetMissionCompleteCount(dailyMissionType)}次千年人参";
            default:
                return "";
        }
    }

    public DailyMissionData GetMissionData(DailyMissionType dailyMissionType)
    {
        // Returns null when the type's index lies past the end of the saved list.
        int index = (int)dailyMissionType - 1;
        var fixPart1 = MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1();
        if (index < fixPart1.dailyMissionDatas.Count)
        {
            return fixPart1.dailyMissionDatas[index];
        }
        return null;
    }

    /// <summary>
    /// Grants the milestone at this index once per daily reset. A repeated claim returns false and
    /// grants nothing, and no activity threshold is checked here.
    /// </summary>
    public bool GainActiveReward(int index)
    {
        if(MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1().dailyActiveReward.Contains(index))
        {
            return false;
        }

        var reward = MonoSinglton<GameConfigMgr>.Instance.activeRewardTable.activeRewards[index];
        // Any reward type other than Coin is granted as equipment material.
        if (reward.rewardType == ActiveRewardTable.ActiveReward.RewardType.Coin)
        {
            MonoSinglton<GameManager>.Instance.GainCoin(reward.count, "");
        }
        else
        {
            MonoSinglton<GameManager>.Instance.GainEquipMat(reward.count, "");
        }
        // Recorded only after granting, then saved, so the claim survives a restart.
        MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1().dailyActiveReward.Add(index);
        SaveMissionData();

        return true;
    }
}
