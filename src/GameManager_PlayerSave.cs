/*
 * Defines the main JSON record, playerData.json, with skills, level, scene progress, timers and
 * currency. Money and coin sit in private doubles that GameManager.Save copies into strings and
 * onLoadData parses back, so onLoadData must run after each load. onLoadData also rebuilds the
 * purchase index and the experience thresholds read by GetCurExp, GetCurUpExp and canLvUp.
 */
using System;
using System.Collections.Generic;
using LitJson;

public partial class GameManager
{
    public class PlayerSaveData : SaveJsonData
    {
        public List<string> equipSkills = new List<string>(); //已装备的武功
        public List<string> playerSkills = new List<string>(); //仓库的武功
        public int maxSkillLevel = 1; //解决玩家离线结束点已经解锁高级武功的问题

        public List<string> purchaseList = new List<string>(); //临时可购买的武功
        public List<int> purchaseCountList = new List<int>(); //临时可购买的武功的对应数量
        /// <summary>
        /// Empty until the first exit stamp; CalculateOfflineMoney returns 0 while empty.
        /// </summary>
        public string lastOfflineTime = ""; //记录离线退出的时间

        public int baseHealth; //基础血量 没想好怎么用

        public int baseAttack; //基础攻击力 没想好怎么用

        /// <summary>
        /// String copies of the money and coin balances, refreshed only inside GameManager.Save, so
        /// between saves they can lag the real values.
        /// </summary>
        public string saveMoney;
        public string saveCoin;

        public int exp; //当前拥有的经验

        public int level; //当前武功等级

        public int curYear;

        public bool canGetSignReward;

        public int getSignRewardDay;

        public int storyId;

        public int stepId;

        /// <summary>
        /// Maps a skill identity to its index in purchaseList and purchaseCountList; onLoadData
        /// rebuilds it after each load.
        /// </summary>
        private Dictionary<string, int> purchasedDic = new Dictionary<string, int>();

        public List<SkillGroup> playerSkillGroups = new List<SkillGroup>();

        public int currentSceneLevel = 1; //当前场景位置

        public int buyLevel = 1;

        public int firstLogInDay = -1;

        public int dayOfYear = -1;

        public int hourOfDay = -1;

        public string lastAutoMergeTime = "0";

        public string lastDoubleAttackTime = "0";

        public string lastDoubleBonusTime = "0";

        /// <summary>
        /// Four slots, matching the boxes ResetBox walks; "0" means no interval is running.
        /// </summary>
        public string[] ADIntervalTime = new string[] { "0", "0", "0", "0" };

        public int[] BoxAdCount = new int[4];

        public string lastStoryShowTime = "0";

        /// <summary>
        /// Remaining story showings; SyncStoryShow lowers it.
        /// </summary>
        public int storyShowCount = 8;

        public int failedBossLevel = -1;

        //收集剧情奖励
        public List<string> collectStoryReward = new List<string>();

        public int maxPassedSceneLevel = 1;

        public List<string> newSkillHint = new List<string>();

        public bool isFirstRandomMoneyBox = true;

        public int cacheAutoMergeDuration;
        public int cacheDoubleAttackDuration;
        public int cacheDoubleBonusDuration;

        public bool hasLoadWatchThenCostAD;
        public bool haveItemLevelUp; //是否可以冲级

        public int curGuideState;
        public int opLoaded; //是否加载过op界面

        public int storyAdCount; //剧情广告次数
        public int doubleAttackAdCount; //倍功广告次数
        public int doubleBonusAdCount; //倍钱广告 

        #region 背包物品强化相关
        public int buyMat; //钱购买的强化材料
        public int shortageLevel; //背包武功等级
        public int shortageMat; //背包武功强化素材
        #endregion

        public override string GetFileName
        {
            get
            {
                return "playerData.json";
            }
        }

        public void onLoadData()
        {
            UnityEngine.Debug.Log("Save Money = " + saveMoney);
            // double.Parse throws on null or empty text, so both strings must hold numbers, as
            // GetDefault sets.
            _money = double.Parse(saveMoney);
            _coin = double.Parse(saveCoin);
            purchasedDic.Clear();
            int index = 0;
            // With duplicate identities the first index wins; later duplicates keep their list
            // entries but are not indexed.
            foreach (var item in purchaseList)
            {
                if (!purchasedDic.ContainsKey(item))
                {
                    purchasedDic.Add(item, index);
                }

                index++;
            }

            //检查经验曲线
            onLevelUp();
        }


        public void AddBuySkillCount(string identity)
        {
            if (purchasedDic.ContainsKey(identity))
            {
                int index = purchasedDic[identity];
                purchaseCountList[index] += 1;
            }
            else
            {
                purchaseList.Add(identity);
                purchaseCountList.Add(1);
                purchasedDic.Add(identity, purchaseList.Count - 1);
            }
        }

        public int GetSkillBuyCount(string identity)
        {
            if (purchasedDic.ContainsKey(identity))
            {
                int index = purchasedDic[identity];
                return purchaseCountList[index];
            }
            return 0;
        }

        /// <summary>
        /// lastStepExp sums nextExp over every lower level and nextStepExp adds the current
        /// level's: with nextExp 100, 200, 300 at level 2 the thresholds are 300 and 600. At or
        /// past the table length the previous thresholds are kept.
        /// </summary>
        public void onLevelUp()
        {
            if (level >= MonoSinglton<GameConfigMgr>.Instance.gameConfig.levelInfos.Count)
            {
                return;
            }

            lastStepExp = 0;
            nextStepExp = 0;

            for (int i = 0; i < level; i++)
            {
                lastStepExp += MonoSinglton<GameConfigMgr>.Instance.FindLevelInfo(i).nextExp;
            }

            nextStepExp = lastStepExp + MonoSinglton<GameConfigMgr>.Instance.FindLevelInfo(level).nextExp;

            UnityEngine.Debug.Log("Cur Exp = " + exp + "   => " + lastStepExp + "/" + nextStepExp);
        }

        int lastStepExp;
        int nextStepExp;


        /// <summary>
        /// Progress inside the current level: exp 350 with thresholds 300 and 600 gives 50 of 300.
        /// </summary>
        public int GetCurExp()
        {
            return exp - lastStepExp;
        }

        public int GetCurUpExp()
        {
            return nextStepExp - lastStepExp;
        }

        public bool canLvUp
        {
            get
            {
                return exp >= nextStepExp;
            }
        }

        /// <summary>
        /// With the guide on all five equipped slots start "Null"; otherwise the first holds "A,1".
        /// Ten empty warehouse slots, groups A, B and C, 100 money and shortageLevel 5 complete a
        /// new save.
        /// </summary>
        public override T GetDefault<T>()
        {
            PlayerSaveData saveData = new PlayerSaveData();
            saveData.saveMoney = 100 + "";
            saveData.saveCoin = 0 + "";
            saveData.equipSkills = new List<string>();

            if (MonoSinglton<GameConfigMgr>.Instance.gameConfig.isOpenGuide)
            {
                for (int i = 0; i < 5; i++)
                {
                    saveData.equipSkills.Add("Null");
                }
            }
            else
            {
                saveData.equipSkills.Add("A,1");
                for (int i = 1; i < 5; i++)
                {
                    saveData.equipSkills.Add("Null");
                }
            }
            for (int i = 0; i < 10; i++)
            {
                saveData.playerSkills.Add("Null");
            }

            saveData.playerSkillGroups = new List<SkillGroup>();
            saveData.playerSkillGroups.Add(SkillGroup.GetDefault(
                 SkillGroupData.GroupType.A));
            saveData.playerSkillGroups.Add(SkillGroup.GetDefault(
                SkillGroupData.GroupType.B));
            saveData.playerSkillGroups.Add(SkillGroup.GetDefault(
                SkillGroupData.GroupType.C));

            saveData.shortageLevel = 5;

            return saveData as T;
        }


        private double _money;
        private double _coin;

        public double GetMoney()
        {
            return _money;
        }

        public void AddMoney(double value)
        {
            _money += value;
        }

        /// <summary>
        /// Clamps to 0 when the amount exceeds the balance.
        /// </summary>
        public void SubMoney(double value)
        {
            if (_money >= value)
            {
                _money -= value;
            }
            else
            {
                _money = 0;
            }
        }

        /// <summary>
        /// Divides by 10000 while the value is at least 10000, adding 1 to unit each time:
        /// 25,000,000 becomes 2500 with unit 1.
        /// </summary>
        public double onMoneyChange(double curMoney, ref int unit)
        {
            //下一个级别
            if (curMoney / 10000 >= 1)
            {
                unit += 1;
                return onMoneyChange(curMoney / 10000, ref unit);
            }
            else
            {
                return curMoney;
            }
        }

        public double GetCoin()
        {
            return _coin;
        }

        public void AddCoin(double coin)
        {
            _coin += coin;
        }

        /// <summary>
        /// No clamp here; GameManager.CostCoin checks the balance first.
        /// </summary>
        public void SubCoin(double coin)
        {
            _coin -= coin;
        }
    }
}
