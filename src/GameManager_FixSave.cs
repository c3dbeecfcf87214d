/*
 * Defines the third JSON record, fixSaveDataPart1.json, holding daily missions, rewards, mute
 * flags and blocking-mode data. GameManager.Save does not write it; changes reach disk only
 * through a direct SaveDataMgr.SavePlayerData call. GetDefault creates one zero-count mission
 * entry for each DailyMissionType value 1 through 16.
 */
using System.Collections.Generic;

public partial class GameManager
{
    /// <summary>
    /// 修改存档的话非常容易导致存档卡死
    /// </summary>
    public class FixSaveDataPart1 : SaveJsonData
    {
        public List<DailyMissionData> dailyMissionDatas = new List<DailyMissionData>(); //每日任务	

        public List<int> dailyActiveReward = new List<int>(); //领取过的每日奖励

        public Dictionary<string, int> freeTreasureCache = new Dictionary<string, int>(); //发现过的免费宝箱

        public bool BgmMute;

        public bool SoundMute;

        public bool failedAt20Level; //首次20关挑战失败

        public bool passBlockingLevel;

        /// <summary>
        /// Day of year when blocking mode opened; BeginBlockingBattle counts days from it.
        /// </summary>
        public int blockOpenDayOfYear;

        public int dailyActiveCount;

        public override string GetFileName
        {
            get
            {
                return "fixSaveDataPart1.json";
            }
        }

        public override T GetDefault<T>()
        {
            FixSaveDataPart1 saveData = new FixSaveDataPart1();
            for (int i = 1; i < 17; i++)
            {
                DailyMissionData data = new DailyMissionData();
                data.dailyMissionType = (DailyMissionType)i;
                data.completeCounter = 0;
                saveData.dailyMissionDatas.Add(data);
            }
            return saveData as T;
        }

    }
}
