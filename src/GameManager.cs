/*
 * Singleton component that holds the three save records, loads them in Awake and writes the player
 * and addition records through Save after each state change it makes. Gameplay and UI code call
 * its methods to change currency, equipment, levels, training and timed boosts; each mutator edits
 * the loaded record and then calls Save, which does nothing in show mode or while CanSave is
 * false. Timed features store their start moment as a DateTime binary string taken from
 * UnbiasedTime and work out the remaining seconds when asked. Update drives the offline-income
 * popup, battle pause and resume, die-effect stopping, the random nugget timers and a
 * once-per-second offline timestamp.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Umeng;
using ThinkingAnalytics;
using LitJson;
using UnityEngine.Networking;
public partial class GameManager : MonoSinglton<GameManager>
{
    /// <summary>
    /// Decides which battle entry point may run: BeginSceneLevelBattle, BeginChallengeBattle and
    /// BeginBlockingBattle each return early unless it matches, while BeginShowBattle sets it
    /// itself.
    /// </summary>
    public GameManager.GameMode gameMode { get; private set; }

    public SkillPreview skillPreview_1;
    public SkillPreview skillPreview_2;
    /// <summary>
    /// Last music family started by BeginSceneLevelBattle; it starts at Invaild, the enum's first
    /// value, so the first level battle always starts a track, and later battles restart music only
    /// when moving between normal and boss levels.
    /// </summary>
    public BGMState bgmState;
    /// <summary>
    /// Filled by Load, or by Test in show mode; the methods here use it without null checks, so
    /// Awake must have run before any of them.
    /// </summary>
    GameManager.PlayerSaveData playerSaveData;
    /// <summary>
    /// Written by Save together with playerSaveData, and not assigned at all on the show-mode path
    /// through Test.
    /// </summary>
    GameManager.AdditionSaveData additionSaveData; //额外数据
    /// <summary>
    /// Loaded with the other records, but Save does not write it; code that changes it must call
    /// SaveDataMgr.SavePlayerData for this type directly, as NextSceneLevel does.
    /// </summary>
    GameManager.FixSaveDataPart1 fixSaveDataPart1; //第一版固定数据
    public bool inAutoMergingAnima;

    public void SetGameMode(GameManager.GameMode mode)
    {
        Debug.Log("Set Game Mode = " + mode);
        gameMode = mode;
    }

    #region  存档

    /// <summary>
    /// These three getters return the loaded objects themselves, not copies, so a caller that edits
    /// one must call Save, or the direct save for FixSaveDataPart1, for the edit to reach disk.
    /// </summary>
    public GameManager.PlayerSaveData GetPlayerData()
    {
        return playerSaveData;
    }

    public GameManager.AdditionSaveData GetAdditionData()
    {
        return additionSaveData;
    }

    public GameManager.FixSaveDataPart1 GetFixSaveDataPart1()
    {
        return fixSaveDataPart1;
    }

    #endregion

    /// <summary>
    /// With isSuit the piece goes straight onto the player's CEquipment component and nothing is
    /// saved here; otherwise its save string is appended to the warehouse list, written, and the
    /// main UI rechecks equipment upgrades.
    /// </summary>
    public void GainEquipment(PlayerEquipment equip,bool isSuit = false)
    {
        if (isSuit)
        {
            BattleManager.Instance.playerCtl.GetComponent<CEquipment>().GainEquipment(equip);
            MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main").CheckEquipMeetLvUp();
        }
        else
        {
            additionSaveData.newShortageEquipments.Add(equip.ToSaveString());
            // The total includes the "Null" placeholders in newUsedEquipments; with the four
            // default placeholders, six warehouse items reach ten. Nothing here clears the flag,
            // so falling below ten later keeps destroying unlocked.
            if(additionSaveData.newUsedEquipments.Count+additionSaveData.newShortageEquipments.Count>=10)
            {
                additionSaveData.hasUnLockDestroy = true;
            }
            Save();
            MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main").CheckEquipMeetLvUp();
        }
        
    }

    /// <summary>
    /// Mirrors GainEquipment: suit pieces leave the CEquipment component, other pieces are removed
    /// from the warehouse list by matching their save strings.
    /// </summary>
    public void RemoveEquipment(PlayerEquipment equip,bool isSuit=false)
    {
        if (isSuit)
        {
            BattleManager.Instance.playerCtl.GetComponent<CEquipment>().LoseEquipment(equip);
            MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main").CheckEquipMeetLvUp();
        }
        else
        {
            // IndexOf finds the first equal save string, so with duplicate entries only one copy
            // is removed; with no match it gives -1 and the method returns without saving or
            // refreshing the UI.
            int index = additionSaveData.newShortageEquipments.IndexOf(equip.ToSaveString());
            if (index < 0 || index >= additionSaveData.newShortageEquipments.Count)
                return;
            additionSaveData.newShortageEquipments.RemoveAt(index);
            Save();
            MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main").CheckEquipMeetLvUp();
        }
    }

    public void RefreshEquipment(List<PlayerEquipment> playerEquipments)
    {
        
    }

    /// <summary>
    /// The ad count is stored and saved before the try block, so an exception from the skin check
    /// or the daily mission update is only logged and the count stays incremented.
    /// </summary>
    public void NotifyAdShow()
    {
        additionSaveData.watchAdCount += 1;
        Save();
        try
        {
            CheckSkillRed();
            MonoSinglton<DailyMissionManager>.Instance.UpdateMissionCounter(DailyMissionType.WatchAD);
        }
        catch(Exception e)
        {
            Debug.LogError(e);
        }
    }

    /// <summary>
    /// Gate read by Save; change it only through SetCanSave, which writes pending changes before
    /// the gate closes.
    /// </summary>
    public bool CanSave { get; private set; }=true;

    #region 铜钱 and 打造材料
    public int getEquipMat()
    {
        return additionSaveData.equipMat;
    }

    /// <summary>
    /// Adds without an upper bound, saves, refreshes the main UI's upgrade check, then reports the
    /// amount to Tea under "frozen" with the caller's method tag.
    /// </summary>
    public void GainEquipMat(int equipMat,string method="")
    {
        additionSaveData.equipMat+=equipMat;
        Save();
        MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main").CheckEquipMeetLvUp();
        Tea.getCoins("frozen", method, equipMat, null);
    }

    /// <summary>
    /// Returns false and changes nothing when the stock is short; with 3 in stock a cost of 5 fails
    /// and a cost of 3 leaves 0. The save happens after the Tea report here, the reverse of
    /// GainEquipMat.
    /// </summary>
    public bool CostEquipMat(int equipMat,string method = "")
    {
        if (additionSaveData.equipMat < equipMat)
            return false;

        additionSaveData.equipMat -= equipMat;
        Tea.costCoins("frozen", method, equipMat, null);
        Save();
        MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main").CheckEquipMeetLvUp();
        return true;
    }
    #endregion


    #region  挑战赛
    /// <summary>
    /// curMapIndex indexes challengeResult directly, so the list must already hold an entry for
    /// that map, while AdditionSaveData.GetDefault leaves it empty. The new win count is saved
    /// before it is sent to GDTAD.
    /// </summary>
    public void ChallengeLevelUp(int curMapIndex)
    {
        additionSaveData.challengeResult[curMapIndex]++;
        Save();

        //GDT1.8基础功能-发送消息
        GDTAD.sendChallengeWin(curMapIndex,additionSaveData.challengeResult[curMapIndex]);
    }

    /// <summary>
    /// SortByCoin switches to SortByEquip; any other value, SortByEquip included, switches to
    /// SortByCoin.
    /// </summary>
    public void ChangeSortType()
    {
        additionSaveData.SortType = additionSaveData.SortType == SortType.SortByCoin ?
             SortType.SortByEquip : SortType.SortByCoin;
        Save();
    }

    /// <summary>
    /// Rebuilds the free treasure list from the Treasure_Free config, one level-1 item per
    /// TreasureInfo in config order, saves it, then asks an existing UI_Treasure to redraw.
    /// </summary>
    public void RefreshFreeEquip()
    {
        FreeTreasureData config = Resources.Load<FreeTreasureData>("Config/Treasure/Treasure_Free");
        GetAdditionData().treasureFreeEquip.Clear();
        for (int i = 0; i < config.TreasureInfos.Count; i++)
        {
            PlayerEquipment playerEquip;
            if (config.TreasureInfos[i].mustInEquipment)
            {
                playerEquip = new PlayerEquipment(config.TreasureInfos[i].equipIdentity,
                       config.TreasureInfos[i].QualityLevel, 1);
            }
            else
            {
                // Random.Range with int bounds excludes the maximum, so the type is one of the
                // values 0 to 3; it is written onto the loaded config entry before the lookup
                // below uses it.
                if(!config.TreasureInfos[i].mustInType)
                {
                    config.TreasureInfos[i].EquipmentType = (EquipmentData.EquipmentTpye)
                        UnityEngine.Random.Range(0, 4);
                }

                // A random item of that type is chosen, so equipmentDatas must hold at least one
                // entry for the index to be valid.
                List<EquipmentData> equipmentDatas = MonoSinglton<GameConfigMgr>.Instance.FindEquipmentByType(config.TreasureInfos[i].EquipmentType);
                var rr = UnityEngine.Random.Range(0, equipmentDatas.Count);
                playerEquip = new PlayerEquipment(equipmentDatas[rr].Identity, config.TreasureInfos[i].QualityLevel, 1);
            }
            GetAdditionData().treasureFreeEquip.Add(playerEquip.ToSaveString());
        }
        Save();

        //已经显示了更新界面
        UI_Treasure _uiTreasure = MonoSinglton<UIMgr>.Instance.FindUI<UI_Treasure>("UI_Treasure");
        if(_uiTreasure!=null && _uiTreasure!=null)
        {
            _uiTreasure.OnFreeChanged();
        }
    }

    #endregion
    

    #region 武功 相关

    /// <summary>
    /// Only the single level stored in failedBossLevel is refused; SetChallengeBoss stores -1,
    /// which stands for no refused level.
    /// </summary>
    public bool canChallengeBoss(int LevelID)
    {
        return LevelID != playerSaveData.failedBossLevel;
    }

    public void SetChallengeBoss()
    {
        playerSaveData.failedBossLevel = -1;
        Save();
    }

    /// <summary>
    /// Linear search returning the first group of the type, or null; BuySkill and
    /// SyncHaveItemLevelUp dereference the result, so they rely on the A, B and C groups that
    /// PlayerSaveData.GetDefault adds.
    /// </summary>
    public SkillGroup GetSkillGroup(SkillGroupData.GroupType groupType)
    {
        var groups = GetPlayerData().playerSkillGroups;
        foreach (var item in groups)
        {
            if (item.groupType == groupType)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Stores the caller's list object itself, not a copy, so later edits to that list change the
    /// saved data too.
    /// </summary>
    public void SaveEquipmentData(List<string> equipSkill)
    {
        playerSaveData.equipSkills = equipSkill;
        Save();
    }

    /// <summary>
    /// Same as SaveEquipmentData for the warehouse skill list that AddPlayerSkill fills.
    /// </summary>
    public void SaveShortageData(List<string> shortageSkill)
    {
        playerSaveData.playerSkills = shortageSkill;
        Save();
    }

    #endregion

    #region 金钱相关
    /// <summary>
    /// Money scaled down by powers of 10000 for display, with moneyUnit one less than the number of
    /// scalings; both are refreshed only by onMoneyChanged.
    /// </summary>
    public double displayMoney { get; private set; }
    public int moneyUnit { get; private set; }

    /// <summary>
    /// 获得金钱(隐形)
    /// </summary>
    /// <param name="money"></param>
    public void GainMoney(double money)
    {
        // Display values are recomputed before the save, so UI reading displayMoney sees the new
        // amount at once.
        playerSaveData.AddMoney(money);
        onMoneyChanged();

        //主动存档
        Save();
    }

    public bool CostMoney(double money)
    {
        // The balance check here keeps this path from reaching SubMoney's clamp to zero; on
        // failure nothing changes and nothing is saved.
        if (playerSaveData.GetMoney() >= money)
        {
            playerSaveData.SubMoney(money);
            onMoneyChanged();

            //主动存档
            Save();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Tea receives the amount truncated to int, so 12.9 is reported as 12, while the stored
    /// balance keeps the fraction.
    /// </summary>
    public void GainCoin(double coin,string method="")
    {
        playerSaveData.AddCoin(coin);
        Tea.getCoins("gold", method, (int)coin, null);
        //主动存档
        Save();
    }

    /// <summary>
    /// SubCoin does not clamp, unlike SubMoney, so this balance check is what keeps coins from
    /// going negative.
    /// </summary>
    public bool CostCoin(double coin, string method = "")
    {
        if (playerSaveData.GetCoin() >= coin)
        {
            playerSaveData.SubCoin(coin);
            Tea.costCoins("coin", method, (int)coin, null);
            //主动存档
            Save();
            return true;
        }
        return false;
    }

    /// <summary>
    /// unit starts at 0 so onMoneyChange counts the divisions by 10000: 123,456,789 divides twice
    /// to about 1.2346 with unit 2, giving moneyUnit 1, while any amount under 10000 gives
    /// moneyUnit -1.
    /// </summary>
    void onMoneyChanged()
    {
        int unit = 0;
        displayMoney = playerSaveData.onMoneyChange(playerSaveData.GetMoney(),ref unit);
        moneyUnit = unit-1;
    }
    #endregion

    #region  自动合成相关
    /// <summary>
    /// Remaining auto-merge seconds: the larger of the cached and configured durations, scaled by
    /// the acupoint multiplier and truncated to int, minus the seconds since lastAutoMergeTime,
    /// clamped to the range 0 to total. With cache 0, config 300 and multiplier 1.2 the total is
    /// 360, and 100 seconds elapsed leaves 260.
    /// </summary>
    public float GetAutoMergeRestTime()
    {
        int totalDuration = System.Math.Max(playerSaveData.cacheAutoMergeDuration,
            MonoSinglton<GameConfigMgr>.Instance.gameConfig.autoMergeDuration);
        totalDuration = (int)(totalDuration 
            * BattleManager.Instance.playerCtl.cAcupoint.GetAutoDurationMulti());
        DateTime now = UnbiasedTime.Instance.Now();
        // A stored "0" decodes to DateTime ticks 0, so the elapsed time is enormous and the result
        // clamps to 0; this is how a timer that was never started reads as expired.
        DateTime before = DateTime.FromBinary(long.Parse(playerSaveData.lastAutoMergeTime));
        float restTime = Mathf.Clamp(totalDuration - (float)(now - before).TotalSeconds,0,
            totalDuration);
        // When 9 to 10 seconds remain and UI_Main is on top, an auto-merge ad popup opens; the
        // early return while UI_AdPop is on top keeps repeated calls inside that second from
        // stacking popups.
        if(restTime<=10 && restTime>=9)
        {
            if (MonoSinglton<UIMgr>.Instance.TopUI.Identity == "UI_AdPop")
                return restTime;
            if(MonoSinglton<UIMgr>.Instance.TopUI is UI_Main)
            {
                UI_AdPop ui = MonoSinglton<UIMgr>.Instance.OpenUI<UI_AdPop>("");
                ui.OpenPop(UI_AdPop.ADType.AutoMerge, true);
            }
        }
        return restTime;
    }

    /// <summary>
    /// Starts a new period now with exactly the configured duration, replacing any extension held
    /// in the cache.
    /// </summary>
    public void SyncAutoMerge()
    {
        playerSaveData.lastAutoMergeTime = UnbiasedTime.Instance.Now().ToBinary().ToString();
        playerSaveData.cacheAutoMergeDuration = MonoSinglton<GameConfigMgr>.Instance.gameConfig.autoMergeDuration;
        Save();
    }

    /// <summary>
    /// The amount added is the configured duration times 1.5 when half is true, else once. Under
    /// 0.5 seconds left, the timer restarts now with that amount as the cache, e.g. 300 × 1.5 =
    /// 450; otherwise it is added to the cache, so 300 plus 450 gives 750. Since the getter takes
    /// the larger of cache and config, a cache of 0 grows from 0, not from the configured value.
    /// </summary>
    public void AddHalfAutoMerge(bool half)
    {
        if(GetAutoMergeRestTime()<0.5)
        {
            playerSaveData.lastAutoMergeTime = UnbiasedTime.Instance.Now().ToBinary().ToString();
            playerSaveData.cacheAutoMergeDuration
                = (int)(MonoSinglton<GameConfigMgr>.Instance.gameConfig.autoMergeDuration*(half?1.5:1.0));
            Save();
        }
        else
        {
            playerSaveData.cacheAutoMergeDuration
                += (int)(MonoSinglton<GameConfigMgr>.Instance.gameConfig.autoMergeDuration * (half ? 1.5 : 1.0));
            Save();
        }
    }
    #endregion

    #region 倍功相关
    /// <summary>
    /// Same calculation and popup window as GetAutoMergeRestTime for the double-attack timer, using
    /// the attack duration multiplier and the DOUBLEATTACK popup type.
    /// </summary>
    public float GetDoubleAttackRestTime()
    {
        int totalDuration = System.Math.Max(playerSaveData.cacheDoubleAttackDuration,
            MonoSinglton<GameConfigMgr>.Instance.gameConfig.doubleAttackDuration);
        totalDuration = (int)(totalDuration
            * BattleManager.Instance.playerCtl.cAcupoint.GetAtkDurationMulti());
        DateTime now = UnbiasedTime.Instance.Now();
        DateTime before = DateTime.FromBinary(long.Parse(playerSaveData.lastDoubleAttackTime));
        float restTime = Mathf.Clamp(totalDuration - (float)(now - before).TotalSeconds, 0,
            totalDuration);
        if (restTime <= 10 && restTime >= 9)
        {
            if (MonoSinglton<UIMgr>.Instance.TopUI.Identity == "UI_AdPop")
                return restTime;
            if (MonoSinglton<UIMgr>.Instance.TopUI is UI_Main)
            {
                UI_AdPop ui = MonoSinglton<UIMgr>.Instance.OpenUI<UI_AdPop>("");
                ui.OpenPop(UI_AdPop.ADType.DOUBLEATTACK, true);
            }

        }
        return restTime;
    }

    /// <summary>
    /// Besides restarting the timer, asks the player status to resync its double-attack health,
    /// after the save.
    /// </summary>
    public void SyncDoubleAttack()
    {
        playerSaveData.lastDoubleAttackTime = UnbiasedTime.Instance.Now().ToBinary().ToString();
        playerSaveData.cacheDoubleAttackDuration = MonoSinglton<GameConfigMgr>.Instance.gameConfig.doubleAttackDuration;
        Save();

        BattleManager.Instance.playerCtl.Status.SyncDoubleTotalHealth();
    }

    /// <summary>
    /// Same restart-or-extend rule as AddHalfAutoMerge, based on doubleAttackDuration.
    /// </summary>
    public void AddHalfDoubleAttack(bool half)
    {
        if (GetDoubleAttackRestTime() < 0.5)
        {
            playerSaveData.lastDoubleAttackTime = UnbiasedTime.Instance.Now().ToBinary().ToString();
            playerSaveData.cacheDoubleAttackDuration
                = (int)(MonoSinglton<GameConfigMgr>.Instance.gameConfig.doubleAttackDuration * (half ? 1.5 : 1.0));
            Save();
        }
        else
        {
            playerSaveData.cacheDoubleAttackDuration
                += (int)(MonoSinglton<GameConfigMgr>.Instance.gameConfig.doubleAttackDuration * (half ? 1.5 : 1.0));
            Save();
        }
    }
    #endregion

    #region 获取30秒延长过的钱,并倍功相关
    /// <summary>
    /// Same calculation and popup window for the double-bonus timer, configured by
    /// doubleMoneyDuration and scaled by the bonus multiplier.
    /// </summary>
    public float GetDoubleBonusRestTime()
    {
        int totalDuration = System.Math.Max(playerSaveData.cacheDoubleBonusDuration,
            MonoSinglton<GameConfigMgr>.Instance.gameConfig.doubleMoneyDuration);
        totalDuration = (int)(totalDuration
            * BattleManager.Instance.playerCtl.cAcupoint.GetBonusDurationMulti());
        DateTime now = UnbiasedTime.Instance.Now();
        DateTime before = DateTime.FromBinary(long.Parse(playerSaveData.lastDoubleBonusTime));
        float restTime = Mathf.Clamp(totalDuration - (float)(now - before).TotalSeconds, 0,
            totalDuration);

        if (restTime <= 10 && restTime >= 9)
        {
            if (MonoSinglton<UIMgr>.Instance.TopUI.Identity == "UI_AdPop")
                return restTime;
            if (MonoSinglton<UIMgr>.Instance.TopUI is UI_Main)
            {
                UI_AdPop ui = MonoSinglton<UIMgr>.Instance.OpenUI<UI_AdPop>("");
                ui.OpenPop(UI_AdPop.ADType.DOUBLEBOUNS, true);
            }
        }
        return restTime;
    }

    /// <summary>
    /// Restarts the bonus period now with exactly doubleMoneyDuration, dropping any cached
    /// extension.
    /// </summary>
    public void SyncDoubleBonus()
    {
        playerSaveData.lastDoubleBonusTime = UnbiasedTime.Instance.Now().ToBinary().ToString();
        playerSaveData.cacheDoubleBonusDuration = MonoSinglton<GameConfigMgr>.Instance.gameConfig.doubleMoneyDuration;
        Save();
    }

    /// <summary>
    /// Same restart-or-extend rule as AddHalfAutoMerge, based on doubleMoneyDuration.
    /// </summary>
    public void AddHalfDoubleBonus(bool half)
    {
        if (GetDoubleBonusRestTime() < 0.5)
        {
            playerSaveData.lastDoubleBonusTime = UnbiasedTime.Instance.Now().ToBinary().ToString();
            playerSaveData.cacheDoubleBonusDuration
                = (int)(MonoSinglton<GameConfigMgr>.Instance.gameConfig.doubleMoneyDuration * (half ? 1.5 : 1.0));
            Save();
        }
        else
        {
            playerSaveData.cacheDoubleBonusDuration
                += (int)(MonoSinglton<GameConfigMgr>.Instance.gameConfig.doubleMoneyDuration * (half ? 1.5 : 1.0));
            Save();
        }
    }
    #endregion

    #region 剧情相关

    /// <summary>
    /// Uses up one story showing; the cooldown stamp is refreshed only while showings remain, so
    /// with the default of 8 the eighth call leaves 0 and keeps the previous stamp, and further
    /// calls go below 0.
    /// </summary>
    public void SyncStoryShow()
    {
        playerSaveData.storyShowCount--;
        if (playerSaveData.storyShowCount > 0)
            playerSaveData.lastStoryShowTime = UnbiasedTime.Instance.Now().ToBinary().ToString();
        Save();
    }

    /// <summary>
    /// Seconds left of storyShowIntervalTime since lastStoryShowTime, clamped to the range 0 to the
    /// interval; a stored "0" reads as expired.
    /// </summary>
    public float GetStoryShowRestTime()
    {
        DateTime now = UnbiasedTime.Instance.Now();
        DateTime before = DateTime.FromBinary(long.Parse(playerSaveData.lastStoryShowTime));
        float restTime = Mathf.Clamp(MonoSinglton<GameConfigMgr>.Instance.gameConfig.storyShowIntervalTime
            - (float)(now - before).TotalSeconds,
            0, MonoSinglton<GameConfigMgr>.Instance.gameConfig.storyShowIntervalTime);
        return restTime;
    }

    #endregion

    #region 等级相关
    /// <summary>
    /// Credits three times the given amount, so 10 becomes 30, and does nothing at max level.
    /// Thresholds are not recomputed here; canLvUp compares against those set by the last
    /// onLevelUp.
    /// </summary>
    public void GainExp(int exp)
    {
        if (isMaxLevel())
            return;

        playerSaveData.exp += exp*3;
        Save();
    }

    public float GetCurExp()
    {
        return playerSaveData.GetCurExp();
    }

    public float GetCurUpExp()
    {
        return playerSaveData.GetCurUpExp();
    }

    /// <summary>
    /// The last levelInfos index counts as max: with 20 entries, level 19 or above is max.
    /// </summary>
    public bool isMaxLevel()
    {
        if (playerSaveData.level >= MonoSinglton<GameConfigMgr>.Instance.gameConfig.levelInfos.Count - 1)
        {
            return true;
        }
        return false;
    }

    public bool GetCanLvUp()
    {
        if (isMaxLevel())
        {
            return false;
        }
        return playerSaveData.canLvUp;
    }

    /// <summary>
    /// Raises the level, then onLevelUp recomputes the cumulative experience thresholds before
    /// saving; exp itself is not reduced, since the thresholds are totals.
    /// </summary>
    public void LevelUp()
    {
        if (isMaxLevel())
            return;

        playerSaveData.level++;
        playerSaveData.onLevelUp();
        Save();
    }
    #endregion


    #region  关卡相关
    public SceneLevelData GetCurrentSceneLevel()
    {
        return MonoSinglton<GameConfigMgr>.Instance.FindSecenLevelData(playerSaveData.currentSceneLevel);
    }

    #endregion

    /// <summary>
    /// Per-type daily ad counters, zeroed by ResetBox on a new day; other types change nothing but
    /// still cause a save.
    /// </summary>
    public void SyncMainAdCount(UI_AdPop.ADType adType)
    {
        switch (adType)
        {
            case UI_AdPop.ADType.DOUBLEATTACK:
                {
                    playerSaveData.doubleAttackAdCount++;
                    break;
                }
            case UI_AdPop.ADType.DOUBLEBOUNS:
                {
                    playerSaveData.doubleBonusAdCount++;
                    break;
                }
            case UI_AdPop.ADType.RESETSTORY:
                {
                    playerSaveData.storyAdCount++;
                    break;
                }
            default:
                break;
        }
        Save();
    }

    /// <summary>
    /// Returns 0 for any type without its own counter.
    /// </summary>
    public int GetMainAdCount(UI_AdPop.ADType adType)
    {
        switch (adType)
        {
            case UI_AdPop.ADType.DOUBLEATTACK:
                {
                    return playerSaveData.doubleAttackAdCount;
                }
            case UI_AdPop.ADType.DOUBLEBOUNS:
                {
                    return playerSaveData.doubleBonusAdCount;
                }
            case UI_AdPop.ADType.RESETSTORY:
                {
                    return playerSaveData.storyAdCount;
                }
            default:
                break;
        }

        return 0;
    }

    #region  战斗相关
    /// <summary>
    /// Sets the mode directly, without SetGameMode's log, and starts the fixed "TestSpawnData"
    /// spawn.
    /// </summary>
    public void BeginShowBattle()
    {
        gameMode = GameMode.ShowMode;
        BeginBattle("TestSpawnData");
    }

    /// <summary>
    /// Clears the previous battle and its enemies, sets the player idle and lifts any pause before
    /// starting the new spawn; BeginBattle still refuses if BattleManager reports a battle in
    /// progress.
    /// </summary>
    public void BeginChallengeBattle(string spawnId)
    {
        if (gameMode != GameMode.ChallengeMode)
        {
            Debug.LogError("Can't begin Challenge Battle Cause GameMode is Not ChallengeMode!");
            return;
        }
        //结束之前的
        BattleManager.Instance.EndBattleAndClearAllEnemy();
        BattleManager.Instance.playerCtl.SwitchState<IdleState>();
        //取消战斗暂停状态
        ResumeBattle();
        BeginBattle(spawnId);
    }

    /// <summary>
    /// Steps back one level only above level 1 and only when the previous level is not a boss
    /// level; the changed level is not saved by this method.
    /// </summary>
    public void LastSceneLevel()
    {
        if (playerSaveData.currentSceneLevel > 1 
            && !MonoSinglton<GameConfigMgr>.Instance.FindSecenLevelData(playerSaveData.currentSceneLevel - 1).isBossLevel)
        {
            playerSaveData.currentSceneLevel--;
            MonoSinglton<UIMgr>.Instance.OpenUI<UI_Main>("UI_Main").uiLevelBar.RightScoll();
        }
    }

    /// <summary>
    /// Advances one level up to MaxSceneLevel, refusing to enter a boss level recorded as failed. A
    /// new best level updates maxPassedSceneLevel and the daily mission and may open a caricature;
    /// the level fields are not saved by this method.
    /// </summary>
    public void NextSceneLevel()
    {
        if (playerSaveData.currentSceneLevel < MonoSinglton<GameConfigMgr>.Instance.MaxSceneLevel)
        {
            if (MonoSinglton<GameConfigMgr>.Instance.FindSecenLevelData(playerSaveData.currentSceneLevel + 1).isBossLevel)
            {
                if (!canChallengeBoss(playerSaveData.currentSceneLevel + 1))
                {
                    return;
                }
            }

            UI_Main ui = MonoSinglton<UIMgr>.Instance.OpenUI<UI_Main>("UI_Main");
            bool refreshE = true;
            playerSaveData.currentSceneLevel++;

            if (playerSaveData.maxPassedSceneLevel < playerSaveData.currentSceneLevel)
            {
                playerSaveData.maxPassedSceneLevel = playerSaveData.currentSceneLevel;

                MonoSinglton<DailyMissionManager>.Instance.UpdateMissionCounter(DailyMissionType.PassLevel);

                // The first new best level past the unlock level stamps the blocking open day, which
                // sets the daily rotation start.
                if (playerSaveData.maxPassedSceneLevel == MonoSinglton<GameConfigMgr>.Instance.gameConfig.BlockingModeUnlockLevel + 1)
                {
                    // Save does not write FixSaveDataPart1, so it is written here directly;
                    // BeginBlockingBattle counts days from this stamp.
                    fixSaveDataPart1.blockOpenDayOfYear = playerSaveData.dayOfYear;
                    Singlton<SaveDataMgr>.Instance.SavePlayerData<FixSaveDataPart1>(fixSaveDataPart1);
                }

                // Every 50 levels past the first, i.e. new bests 51, 101, 151, open a caricature;
                // show is (best - 1) / 50 wrapped by the part count, so 51 gives 1 and 101 gives
                // 2, and the button refresh is skipped for this step.
                if (playerSaveData.maxPassedSceneLevel > 1 && playerSaveData.maxPassedSceneLevel % 50 == 1)
                {
                    UI_Caricature uiCaricature = MonoSinglton<UIMgr>.Instance.OpenUI<UI_Caricature>("UI_Caricature");
                    uiCaricature.showMap = true;
                    int show = (playerSaveData.maxPassedSceneLevel - 1) / 50;
                    show = show % MonoSinglton<GameConfigMgr>.Instance.gameConfig.CaricatureParts.Count;
                    uiCaricature.SetCaricature(show);
                    refreshE = false;
                }
            }

            ui.uiLevelBar.LeftScroll();
            if (refreshE)
            {
                ui.RefreshButtonUnlock();
            }
            //新手若停留在该界面 ,通关后增加卡槽
            if (playerSaveData.maxPassedSceneLevel < 18)
            {
                // Below 18 the count from GetEquipmentSlotCount can still grow, since it reaches
                // its top of 5 at level 17.
                ui.ui_Equipement.RefreshEquipSlotCount();
            }
        }
    }

    /// <summary>
    /// Only in SceneLevelMode: starts the Umeng level record and a ThinkingAnalytics timer for
    /// gt_end_play, switches music when needed, then plays the level fade and starts the spawn in
    /// its callback.
    /// </summary>
    public void BeginSceneLevelBattle()
    {
        if (gameMode != GameMode.SceneLevelMode)
        {
            Debug.Log("Can't begin Scene Level Battle Cause GameMode is Not SceneLevelMode!");
            return;
        }

        var sceneLevel = MonoSinglton<GameConfigMgr>.Instance.FindSecenLevelData(playerSaveData.currentSceneLevel);

        //3.初始化umeng 关卡统计（读取level）
        GA.StartLevel(string.Format("level_{0}", playerSaveData.currentSceneLevel));

        //4.关卡开始计时
        ThinkingAnalyticsAPI.TimeEvent("gt_end_play");

        if (sceneLevel.isBossLevel)
        {
            //播放boss鼓点BGM
            if (bgmState != BGMState.Boss)
            {
                //每50关换bgm
                if (sceneLevel.LevelID % 50 == 0)
                {
                    // Boss levels whose ID divides by 50, e.g. 50 or 100, use the every-50 boss
                    // track; other boss levels use the regular boss track.
                    MonoSinglton<SoundMgr>.Instance.PlayBGM(
                    MonoSinglton<GameConfigMgr>.Instance.gameConfig.BoosLevelBgmEach50, 0.5f);
                    bgmState = BGMState.Boss;
                }
                else
                {
                    MonoSinglton<SoundMgr>.Instance.PlayBGM(MonoSinglton<GameConfigMgr>.Instance.gameConfig.BossLevelBgm, 0.75f);
                    bgmState = BGMState.Boss;
                }
            }
        }
        else
        {
            //播放普通BGM
            if (bgmState != BGMState.Normal)
            {
                MonoSinglton<SoundMgr>.Instance.PlayBGM(MonoSinglton<GameConfigMgr>.Instance.gameConfig.NormalLevelBgm, 0.25f);
                bgmState = BGMState.Normal;
            }
        }

        //先播放关卡入场界面
        MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main").ShowLevelFade(sceneLevel.LevelID, () =>
          {
              // The mode is checked again when the fade ends, since it can change during the fade;
              // the old battle is cleared and the spawn starts only if still in SceneLevelMode.
              if (gameMode == GameMode.SceneLevelMode)
              {
                  BattleManager.Instance.EndBattleAndClearAllEnemy();
                  BeginBattle(sceneLevel.levelSpawnData.Identity);
              }
          });
    }

    /// <summary>
    /// Chooses today's spawn by days since blockOpenDayOfYear wrapped by the list length: opened on
    /// day 100, now day 103, with five spawns gives index 3.
    /// </summary>
    public void BeginBlockingBattle()
    {
        if (gameMode != GameMode.BlockingMode)
            return;
        int listCount = MonoSinglton<GameConfigMgr>.Instance.gameConfig.BlockingModeSpawnList.Count;
        int listIndex = MonoSinglton<GameManager>.Instance.GetPlayerData().dayOfYear
            - MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1().blockOpenDayOfYear;
        string spawnUid = MonoSinglton<GameConfigMgr>.Instance.gameConfig.BlockingModeSpawnList[listIndex % listCount];
        BeginBattle(spawnUid);
    }

    /// <summary>
    /// Shared guard for every mode: when BattleManager reports a group or single battle already
    /// running, both flags are logged and nothing starts.
    /// </summary>
    void BeginBattle(string spawnUid)
    {
        if (MonoSinglton<BattleManager>.Instance.isUnderGroupBattle || MonoSinglton<BattleManager>.Instance.isUnderSingleBattle)
        {
            Debug.LogError("isUnderGroup = " + MonoSinglton<BattleManager>.Instance.isUnderGroupBattle
                + ",isUnderSingle = " + MonoSinglton<BattleManager>.Instance.isUnderSingleBattle);
            return;
        }
        BattleManager.Instance.BeginBattle(spawnUid);
    }
    #endregion



    #region  测试
    /// <summary>
    /// Used by Awake in show mode in place of Load: builds default player data in memory, fills the
    /// first three empty warehouse slots, and sets maxSkillLevel one below the minimum merge level.
    /// </summary>
    void Test()
    {
        playerSaveData = new PlayerSaveData().GetDefault<PlayerSaveData>();
        AddPlayerSkill("A,1");
        AddPlayerSkill("B,1");
        AddPlayerSkill("C,1");
        playerSaveData.maxSkillLevel = GameConfigMgr.Instance.gameConfig.minMergeLv - 1;
    }

    /// <summary>
    /// 增加玩家技能
    /// </summary>
    /// <returns><c>true</c>, if player skill was added, <c>false</c> otherwise.</returns>
    /// <param name="SkillIdentity">Skill identity.</param>
    public bool AddPlayerSkill(string SkillIdentity)
    {
        // Fills the first "Null" placeholder in the warehouse list and does not save; returns
        // false without change when no placeholder is left, e.g. once all 10 default slots are
        // taken.
        for (int i = 0; i < playerSaveData.playerSkills.Count; i++)
        {
            if (playerSaveData.playerSkills[i] == "Null")
            {
                playerSaveData.playerSkills[i] = SkillIdentity;
                return true;
            }
        }
        return false;
    }

    public void onGainSkill(string identity)
    {
    }
    #endregion


    #region 存档相关
    /// <summary>
    /// Writes the player and addition records but not FixSaveDataPart1. Money and coin live in
    /// private doubles, so they are copied into the saveMoney and saveCoin strings first, and
    /// onLoadData parses them back. Nothing is written in show mode or while CanSave is false.
    /// </summary>
    public void Save()
    {
        if (MonoSinglton<GameConfigMgr>.Instance.gameConfig.ShowMode)
            return;

        if (CanSave==false)
        {
            return;
        }

        playerSaveData.saveMoney = playerSaveData.GetMoney().ToString();
        playerSaveData.saveCoin= playerSaveData.GetCoin().ToString();

        Singlton<SaveDataMgr>.Instance.SavePlayerData<PlayerSaveData>(playerSaveData);
        Singlton<SaveDataMgr>.Instance.SavePlayerData<AdditionSaveData>(additionSaveData);
    }

    /// <summary>
    /// Order matters: onLoadData must parse the money strings before onMoneyChanged reads GetMoney
    /// to fill the display values.
    /// </summary>
    public void Load()
    {
        if (MonoSinglton<GameConfigMgr>.Instance.gameConfig.ShowMode)
            return;

        playerSaveData = Singlton<SaveDataMgr>.Instance.LoadPlayerData<PlayerSaveData>();
        playerSaveData.onLoadData();
        onMoneyChanged();

        additionSaveData = Singlton<SaveDataMgr>.Instance.LoadPlayerData<AdditionSaveData>();
        fixSaveDataPart1 = Singlton<SaveDataMgr>.Instance.LoadPlayerData<FixSaveDataPart1>();
    }
    #endregion


    #region 离线收益相关

    /// <summary>
    /// 计算玩家离线收益
    /// </summary>
    /// <returns>The offline money.</returns>
    public double CalculateOfflineMoney()
    {
        // Returns 0 when no exit time is stored, before level 23 is passed, or when the time away,
        // after capping at offlineMaxTime, is under offlineMinTime. Otherwise income is buyLevel
        // times OfflineMoneyRatio per second: buyLevel 10, ratio 2 and 3600 seconds give 72000.
        if (string.IsNullOrEmpty(playerSaveData.lastOfflineTime))
        {
            return 0;
        }

        //23关以后获取离线收益
        if (playerSaveData.maxPassedSceneLevel < 23)
        {
            return 0;
        }

        //算出过去多久
        DateTime recordTime = DateTime.FromBinary(long.Parse(playerSaveData.lastOfflineTime));

        //离线秒数
        ulong offlineTime = (ulong)(UnbiasedTime.Instance.Now() - recordTime).TotalSeconds;

        //限制离线最大时间
        ulong maxOfflineTime = MonoSinglton<GameConfigMgr>.Instance.gameConfig.offlineMaxTime;
        if (offlineTime > maxOfflineTime)
        {
            offlineTime = maxOfflineTime;
        }

        //低于最小时间不计算
        if (offlineTime < MonoSinglton<GameConfigMgr>.Instance.gameConfig.offlineMinTime)
            return 0;

        Debug.Log("Check offline Time = " + recordTime.ToLongTimeString());
        Debug.Log("Check Now = " + UnbiasedTime.Instance.Now());

        //计算金额
        double finallMoney = playerSaveData.buyLevel;
        finallMoney = MonoSinglton<GameConfigMgr>.Instance.gameConfig.OfflineMoneyRatio * finallMoney;
        Debug.Log("每秒离线收益 = " + finallMoney);
        Debug.Log("离线总时间 = " + offlineTime);

        return finallMoney * offlineTime;
    }

    #endregion



    #region 商店相关
    /// <summary>
    /// Pays the price of the current buy level, then puts a skill of that level into the given
    /// warehouse slot from a randomly chosen group.
    /// </summary>
    public GameManager.BuySkillResult BuySkill(int slot)
    {
        //买的字武功等级
        var _main = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
        int skillLevel = playerSaveData.buyLevel;
        var buyCost = MonoSinglton<GameConfigMgr>.Instance.FindBuyData(playerSaveData.buyLevel).BuyCost;
        if (CostMoney(buyCost))
        {
            // Group type values below maxTypeCount can be drawn: best level up to 5 gives 1, 6 to
            // 13 gives 2, and 14 or more gives 3 once group C's first slot is unlocked, else 2.
            int maxTypeCount = 1;
            int curSceneLevel = GetPlayerData().maxPassedSceneLevel;
            if (curSceneLevel > 5 && curSceneLevel < 14)
                maxTypeCount = 2;
            else if (curSceneLevel >= 14)
            {
                if (GetSkillGroup(SkillGroupData.GroupType.C).isGroupUnlock(0))
                    maxTypeCount = 3;
                else
                    maxTypeCount = 2;
            }
            _main.ui_Shortage.AddToShortage(
                slot,
                GetSkillGroup((SkillGroupData.GroupType)UnityEngine.Random.Range(0, maxTypeCount)),
                skillLevel);

            return GameManager.BuySkillResult.Succeed;
        }
        else
        {
            // When money is short, a random nugget is forced if its cooldown allows, and the buy
            // hint is shown only when that did not happen.
            Debug.Log(string.Format("无法否买武功,缺少金钱,所需金钱：{0},当前金钱：{1}。", buyCost, playerSaveData.GetMoney()));
            //当前没有随机金锭,就触发购买随机金锭
            if(BuyTriggerRandomMoney()==false)
            {
                _main.ShowBuyHint();
            }
            return GameManager.BuySkillResult.LackMoney;
        }
    }

    #endregion



    #region 道具升级相关
    /// <summary>
    /// Adds material and raises haveItemLevelUp when the current level's NeedMat is met below
    /// MaxBuyLevel; it never clears the flag and does not save.
    /// </summary>
    public void GainBuyLevelMat(int matCount)
    {
        playerSaveData.buyMat += matCount;

        //检测是否可升级
        if (playerSaveData.buyLevel < MonoSinglton<GameConfigMgr>.Instance.MaxBuyLevel)
        {
            var buyData = MonoSinglton<GameConfigMgr>.Instance.FindBuyData(playerSaveData.buyLevel);
            if (playerSaveData.buyMat >= buyData.NeedMat)
            {
                playerSaveData.haveItemLevelUp = true;
            }
        }
    }

    /// <summary>
    /// Spends NeedMat for the current level, e.g. 30 of 45 leaves 15, raises buyLevel, saves,
    /// recomputes the flag through SyncHaveItemLevelUp and pushes the new level to every skill in
    /// the main UI.
    /// </summary>
    public bool BuyLevelUp()
    {
        if (playerSaveData.buyLevel >= MonoSinglton<GameConfigMgr>.Instance.MaxBuyLevel)
            return false;

        var buyData = MonoSinglton<GameConfigMgr>.Instance.FindBuyData(playerSaveData.buyLevel);
        if (playerSaveData.buyMat >= buyData.NeedMat)
        {
            playerSaveData.buyMat -= buyData.NeedMat;
            playerSaveData.buyLevel += 1;
            Save();
            SyncHaveItemLevelUp();

            MonoSinglton<UIMgr>.Instance.OpenUI<UI_Main>("UI_Main").SyncAllSkillLevel(playerSaveData.buyLevel);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only adds to the counter; nothing here saves or spends it.
    /// </summary>
    public void GianShortageLvMat(int matCount)
    {
        playerSaveData.shortageMat += matCount;
    }

    /// <summary>
    /// Caps shortageLevel at 5 and does not save; PlayerSaveData.GetDefault already sets 5, so a
    /// new save starts at the cap.
    /// </summary>
    public bool ShortageLevelUp()
    {
        if (playerSaveData.shortageLevel < 5)
        {
            playerSaveData.shortageLevel += 1;
            MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main").ui_Shortage.SyncShortageCount();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sets haveItemLevelUp true when the current buy level's material is met, or when any of slots
    /// 0 to 3 in groups A, B or C can level up, and false otherwise, saving in each branch. A null
    /// buyData goes straight to the group check.
    /// </summary>
    public void SyncHaveItemLevelUp()
    {
        var buyData = MonoSinglton<GameConfigMgr>.Instance.FindBuyData(playerSaveData.buyLevel);
        if (buyData != null && playerSaveData.buyMat >= buyData.NeedMat)
        {
            playerSaveData.haveItemLevelUp = true;
            Save();
            return;
        }

        for (int i = 0; i < 4; i++)
        {
            if (GetSkillGroup(SkillGroupData.GroupType.A).canLevelUp(i)
                || GetSkillGroup(SkillGroupData.GroupType.B).canLevelUp(i)
                || GetSkillGroup(SkillGroupData.GroupType.C).canLevelUp(i))
            {
                playerSaveData.haveItemLevelUp = true;
                Save();
                return;
            }
        }

        playerSaveData.haveItemLevelUp = false;
        Save();
    }
    #endregion




    #region Flow 
    /// <summary>
    /// 是否正在展示离线收益
    /// </summary>
    /// <value><c>true</c> if this instance is show offline; otherwise, <c>false</c>.</value>
    public bool isShowOffline { get; private set; }

    /// <summary>
    /// Result of the last CalculateOfflineMoney, kept until CheckOpenOffline hands it to
    /// UI_OffLine.
    /// </summary>
    private double offlineMoney;

    /// <summary>
    /// 检查玩家离线收益
    /// </summary>
    public void CheckOfflineMoney()
    {
        // If the offline window is already visible it is moved to the front and nothing is
        // recalculated. Otherwise the amount is computed, per-second stamping is switched on, and
        // amounts above 100 are queued for display while smaller ones go straight to
        // SetGainOfflineMoney.
        UI_OffLine ui = MonoSinglton<UIMgr>.Instance.FindUI<UI_OffLine>("UI_OffLine");
        if (ui != null && ui.gameObject.activeSelf)
        {
            ui.transform.SetAsLastSibling();
            return;
        }

        offlineMoney = CalculateOfflineMoney();
        Debug.Log("离线收益 = " + offlineMoney);

        canUpdateOfflineHeap = true;

        hasCalculateOffline = true;
        //如果小于100,那就说明离线时间太短,不计算离线收益
        if (offlineMoney > 100.0f)
        {
            openOffline = true;
        }
        else
        {
            SetGainOfflineMoney();
        }
    }

    /// <summary>
    /// Set by CheckOfflineMoney and consumed by CheckOpenOffline, which waits until UI_Main is the
    /// top UI so the popup opens over the main screen only.
    /// </summary>
    private bool openOffline = false;

    void CheckOpenOffline()
    {
        if (!openOffline)
            return;
        //检测当前场景是否为主场景
        if (MonoSinglton<UIMgr>.Instance.TopUI is UI_Main)
        {
            openOffline = false;
            // The flag is cleared before opening, so each calculation opens the window once.
            MonoSinglton<UIMgr>.Instance.OpenUI<UI_OffLine>("UI_OffLine").SetMoney(offlineMoney);
        }
    }

    public void SetGainOfflineMoney()
    {
        isShowOffline = true; //获取后才是false
    }

    private bool hasCalculateOffline = false; //避免未计算离线时间的情况下切后台，导致lastOfflineTime不准确

    /// <summary>
    /// Previous realtimeSinceStartup sample; the difference taken in Update is real elapsed time,
    /// unaffected by timeScale.
    /// </summary>
    private float _lastUpdateTime;
    /// <summary>
    /// While true, Update stamps lastOfflineTime about once per second; CheckOfflineMoney switches
    /// it on and a pause switches it off.
    /// </summary>
    private bool _canUpdateOfflineHeap = false;
    private bool canUpdateOfflineHeap
    {
        get
        {
            return _canUpdateOfflineHeap;
        }
        set
        {
            _canUpdateOfflineHeap = value;
            System.Diagnostics.StackTrace trace = new System.Diagnostics.StackTrace();
        }
    }
    /// <summary>
    /// Real seconds gathered toward the next stamp; it is reset to 0 rather than reduced by 1, so
    /// time past the full second is dropped.
    /// </summary>
    private float updateOfflineHeap = 0;

    /// <summary>
    /// In show mode no save is loaded and Test fills in-memory data; otherwise Load runs first,
    /// because the mute settings applied below read fixSaveDataPart1.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        if (MonoSinglton<GameConfigMgr>.Instance.gameConfig.isOpenDebugConsole)
        {
            // Starts the on-screen debug console when config enables it, passing whether to show
            // errors only.
            DebugConsole.StartDebugConsole(MonoSinglton<GameConfigMgr>.Instance.gameConfig.onlyShowError);
        }
        

        // 设置屏幕常亮
        Screen.sleepTimeout = -1;
        // 设置全局刷新率
        Application.targetFrameRate = 60;
        Debug.Log("init target frame rate = " + Application.targetFrameRate);

        // Keeps the manager and its loaded records alive across scene loads.
        DontDestroyOnLoad(gameObject);

        if (MonoSinglton<GameConfigMgr>.Instance.gameConfig.ShowMode)
        {
            SetGameMode(GameMode.ShowMode);
            Test();
        }
        else
        {
            SetGameMode(GameMode.SceneLevelMode);
            Load();
            var value = DayRewardManager.Instance; //预加载
            MonoSinglton<SoundMgr>.Instance.SetBgmMute(fixSaveDataPart1.BgmMute);
            MonoSinglton<SoundMgr>.Instance.SetSountMute(fixSaveDataPart1.SoundMute);
        }
    }

    /// <summary>
    /// A saved opLoaded of 0 opens UI_OP, anything else the main UI. The buy-trigger timer starts
    /// full, so the first failed purchase can force a random nugget at once.
    /// </summary>
    private void Start()
    {
        if (playerSaveData != null && playerSaveData.opLoaded == 0)
        {
            MonoSinglton<UIMgr>.Instance.OpenUI<UI_OP>("UI_OP"); //show op
        }
        else
        {
            MonoSinglton<UIMgr>.Instance.OpenUI<UI_Main>("UI_Main"); //show Main
        }

        buyTriggerTimer= MonoSinglton<GameConfigMgr>.Instance.gameConfig.BuyTriggerRandomMoneyCD;
    }

    private void Update()
    {
        // Real seconds since the previous frame; CheckRandomMoney uses it only for the buy-trigger
        // timer, while its spawn timers use Time.deltaTime.
        float stamp = Time.realtimeSinceStartup - _lastUpdateTime;
        _lastUpdateTime = Time.realtimeSinceStartup;
        CheckOpenOffline();
        // While a GDTAD ad plays the battle is paused every frame; otherwise a resume is tried,
        // which only succeeds with a battle screen on top.
        if (GDTAD.playing)
        {
            PauseBattle();
        }
        else
        {
            CheckResumeBattle();
        }
        CheckIsHaveEnemyDieEffect();
        CheckRandomMoney(stamp);
        Android_UpdateOfflineTime(stamp);
    }

    private void Android_UpdateOfflineTime(float heap)
    {
        // With frames of 0.016 seconds the sum reaches 1 after about 63 frames, then
        // lastOfflineTime is restamped and both records saved, so an exit without a pause event
        // leaves a stamp about a second old at most.
        if (!canUpdateOfflineHeap)
            return;
        updateOfflineHeap += heap;
        if (updateOfflineHeap >= 1)
        {
            updateOfflineHeap = 0;
            SaveOfflineTime();
        }
    }

    private void SaveOfflineTime()
    {
        DateTime now = UnbiasedTime.Instance.Now();
        playerSaveData.lastOfflineTime = now.ToBinary().ToString();
        Save();
    }

    /// <summary>
    /// On pause, the exit time is stamped only after the first offline calculation, so an early
    /// pause cannot overwrite the previous exit time before it has been used, and per-second
    /// stamping stops until the next calculation. On resume, the calculation runs from a 0.5 second
    /// timer.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            //记录离线时间
            if (!hasCalculateOffline)
            {
                return;
            }
            canUpdateOfflineHeap = false;
            SaveOfflineTime();
        }
        else
        {
            MonoSinglton<TimerManager>.Instance.ApplyTimer(0.5f, () =>
            {
                CheckOfflineMoney();
            });
        }
    }

    /// <summary>
    /// Stamps the exit time whether or not offline income has been calculated, unlike the pause
    /// path.
    /// </summary>
    private void OnApplicationQuit()
    {
        SaveOfflineTime();
    }
    #endregion


    #region box
    /// <summary>
    /// Puts the box in the first empty warehouse slot; when the warehouse is full the box is
    /// dropped with no message.
    /// </summary>
    public void GainBox(UI_Box.BoxType boxType)
    {
        UI_Shortage shortage = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main").ui_Shortage;
        if (!shortage.isFull)
        {
            shortage.AddBoxToShortage(shortage.GetFirstEmptySlot(), boxType);
        }
    }

    /// <summary>
    /// 重置宝箱
    /// </summary>
    /// <param name="newDay">是否每天刷新次数,默认是间隔时间触发刷新</param>
    public void ResetBox(bool newDay=false)
    {
        // newDay also zeroes the three daily ad counters. Cached double durations are cleared once
        // under a second remains, so the getters fall back to the configured duration.
        if(newDay)
        {
            playerSaveData.doubleAttackAdCount = 0;
            playerSaveData.doubleBonusAdCount = 0;
            playerSaveData.storyAdCount = 0;
        }

        if(GetDoubleAttackRestTime()<1)
        {
            playerSaveData.cacheDoubleAttackDuration = 0;
        }

        if(GetDoubleBonusRestTime()<1)
        {
            playerSaveData.cacheDoubleBonusDuration = 0;
        }

        // Index i addresses the four-element ADIntervalTime and BoxAdCount arrays, so
        // TreasureDatas must hold at most four entries.
        for (int i = 0; i < MonoSinglton<GameConfigMgr>.Instance.gameConfig.TreasureDatas.Count; i++)
        {
            var type = MonoSinglton<GameConfigMgr>.Instance.gameConfig.TreasureDatas[i];
            var method = type.awardMethod;
            //1.观看广告的宝箱
            switch (method)
            {
                case TreasureData.AwardType.WATCHAD:
                    {
                        // A new day clears both the interval and the ad count; otherwise only a
                        // stamp older than intervalTime is reset to "0", and "0" itself decodes to
                        // ticks 0 and always counts as elapsed.
                        if (newDay)
                        {
                            playerSaveData.ADIntervalTime[i] = "0";
                            playerSaveData.BoxAdCount[i] = 0;
                        }
                        else
                        {
                            DateTime now = UnbiasedTime.Instance.Now();
                            DateTime before = DateTime.FromBinary(long.Parse(
                                playerSaveData.ADIntervalTime[i]));
                            if ((float)(now - before).TotalSeconds >= type.intervalTime)
                            {
                                //满足间隔时间
                                playerSaveData.ADIntervalTime[i] = "0"; //清空时间
                            }
                        }
                        break;
                    }
                case TreasureData.AwardType.WATCHTHENCOST:
                    {
                        DateTime now = UnbiasedTime.Instance.Now();
                        DateTime before = DateTime.FromBinary(long.Parse(
                            playerSaveData.ADIntervalTime[i]));
                        // Because "0" counts as elapsed, the first call ever takes the first-load
                        // branch, giving the box its configured ad count and starting the interval
                        // now; later elapsed checks clear both.
                        if ((float)(now - before).TotalSeconds >= type.intervalTime)
                        {
                            //满足间隔时间
                            //设置广告次数
                            //首次加载记录广告次数,不触发时间
                            //非首次加载,那么间隔是可以导致刷新次数的
                            if (!playerSaveData.hasLoadWatchThenCostAD)
                            {
                                playerSaveData.hasLoadWatchThenCostAD = true;
                                //第一次触发加载广告次数
                                playerSaveData.BoxAdCount[i] = type.adCount;
                                playerSaveData.ADIntervalTime[i] = UnbiasedTime.Instance.Now().ToBinary().ToString(); //(启动时间)
                            }
                            else
                            {
                                playerSaveData.ADIntervalTime[i] = "0"; //清空时间
                                playerSaveData.BoxAdCount[i] = 0;
                            }
                        }
                        break;
                    }
            }
        }
    }
    #endregion



    #region  计时暂停和恢复
    public void PauseBattle()
    {
        BattleManager.Instance.PauseBattle();
    }

    /// <summary>
    /// Does nothing unless paused, and resumes only with UI_Main, UI_ChallengeMode or
    /// UI_BlockingMode on top, so a popup over the battle keeps it paused.
    /// </summary>
    public void ResumeBattle()
    {
        if (!BattleManager.Instance.isPauseBattle)
            return;

        if (MonoSinglton<UIMgr>.Instance.TopUI is UI_Main || MonoSinglton<UIMgr>.Instance.TopUI is UI_ChallengeMode
            || MonoSinglton<UIMgr>.Instance.TopUI is UI_BlockingMode)
        {
            BattleManager.Instance.ResumeBattle();
        }
    }

    /// <summary>
    /// Runs each frame from Update; ResumeBattle repeats the same top-UI test.
    /// </summary>
    void CheckResumeBattle()
    {
        if (MonoSinglton<UIMgr>.Instance.TopUI is UI_Main || MonoSinglton<UIMgr>.Instance.TopUI is UI_ChallengeMode
            || MonoSinglton<UIMgr>.Instance.TopUI is UI_BlockingMode)
        {
            ResumeBattle();
        }
    }
    #endregion

    #region  非战斗界面停播怪死亡特效

    /// <summary>
    /// Runs each frame; whenever UI_Main is not on top, each child of the DieEffect object has its
    /// ParticleSystem stopped, so that object and a ParticleSystem on every child must exist.
    /// </summary>
    void CheckIsHaveEnemyDieEffect()
    {
        if (!(MonoSinglton<UIMgr>.Instance.TopUI is UI_Main))
        {
            for (int i = 0; i < GameObject.Find("DieEffect").transform.childCount; i++)
            {
                GameObject.Find("DieEffect").transform.GetChild(i).GetComponent<ParticleSystem>().Stop();

            }
        }
    }

    #endregion


    #region 存档开关与引导
    /// <summary>
    /// When closing, Save runs before CanSave becomes false, since afterwards Save would return at
    /// once; reopening does not save.
    /// </summary>
    public void SetCanSave(bool canSave)
    {
        if (!canSave)
        {
            Save();
        }
        CanSave = canSave;
    }

    public void SetCurGuideState(GuideManager.GuideState guideState)
    {
        GetPlayerData().curGuideState = (int)guideState;
        Save();
    }

    public GuideManager.GuideState GetCurGuideState()
    {
        return (GuideManager.GuideState)GetPlayerData().curGuideState;
    }

    /// <summary>
    /// Best levels 1 to 2 give 1 slot, 3 to 6 give 2, 7 to 11 give 3, 12 to 16 give 4, and 17 or
    /// more give 5.
    /// </summary>
    public int GetEquipmentSlotCount()
    {
        int maxLevel = GetPlayerData().maxPassedSceneLevel;
        Debug.Log("max level = " + maxLevel);
        if (maxLevel < 3)
            return 1;
        if (maxLevel < 7)
            return 2;
        if (maxLevel < 12)
            return 3;
        if (maxLevel < 17)
            return 4;
        return 5;
    }

    public bool ShowEQGuide { get; set; }

    /// <summary>
    /// Raises ShowEQGuide once the unlock level is reached and the guide is unfinished; it only
    /// ever sets the flag to true.
    /// </summary>
    public void CheckEquipmentGuide()
    {
        if (!MonoSinglton<GuideManager>.Instance.isFinishConditionGuide(GuideManager.ConditionGuideState.OpenEquipmentGuide)
            && GetPlayerData().maxPassedSceneLevel >= MonoSinglton<GameConfigMgr>.Instance.gameConfig.unlockEquipLevel)
        {
            ShowEQGuide = true;
        }
    }

    /// <summary>
    /// Raises the same ShowEQGuide flag as CheckEquipmentGuide, keyed on the blueprint guide state
    /// with the same unlock level.
    /// </summary>
    public void CheckBlueprintGuide()
    {
        if (!MonoSinglton<GuideManager>.Instance.isFinishConditionGuide(GuideManager.ConditionGuideState.OpenBlueprintGuide)
            && GetPlayerData().maxPassedSceneLevel >= MonoSinglton<GameConfigMgr>.Instance.gameConfig.unlockEquipLevel)
        {
            ShowEQGuide = true;
        }
    }
    #endregion


    #region 飞行奖励特效
    /// <summary>
    /// Converts the world start and target positions through the UI camera into canvas coordinates,
    /// then flies effectNum CoinEffect pieces, or MoneyEffect pieces with isMoney; coinAdd runs
    /// once after all land.
    /// </summary>
    public void ShowCoinAddEffect(Vector3 pStartPos, Transform target, Transform parent, Action coinAdd = null, bool isMoney = false, int effectNum = 10)
    {
        Camera uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
        Canvas canvas = GameObject.Find("UI").GetComponent<Canvas>();
        if (uiCamera == null || canvas == null)
            return;

        Vector2 canvasSize = canvas.GetComponent<RectTransform>().sizeDelta;
        Vector2 startPos = ScreenToCanvasPos(uiCamera.WorldToScreenPoint(pStartPos), canvasSize);
        Vector2 targetPos = ScreenToCanvasPos(uiCamera.WorldToScreenPoint(target.position), canvasSize);
        string path = "Prefabs/UI/UIEffect/" + (isMoney ? "MoneyEffect" : "CoinEffect");
        PlayFlyEffect(path, startPos, targetPos, canvasSize, target, parent, coinAdd, effectNum);
    }

    /// <summary>
    /// The SteelEffect pieces start at the canvas center, Vector2.zero, and fly to the converted
    /// target position.
    /// </summary>
    public void ShowSteelAddEffect(Vector3 pStartPos, Transform target, Transform parent, Action coinAdd = null, int effectNum = 10)
    {
        Camera uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
        Canvas canvas = GameObject.Find("UI").GetComponent<Canvas>();
        if (uiCamera == null || canvas == null)
            return;

        Vector2 canvasSize = canvas.GetComponent<RectTransform>().sizeDelta;
        Vector2 targetPos = ScreenToCanvasPos(uiCamera.WorldToScreenPoint(target.position), canvasSize);
        PlayFlyEffect("Prefabs/UI/UIEffect/SteelEffect", Vector2.zero, targetPos, canvasSize, target, parent, coinAdd, effectNum);
    }

    public void ShowActiveEffect(Vector3 pStartPos, Transform target, Transform parent, Action coinAdd = null, int effectNum = 10)
    {
        Camera uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
        Canvas canvas = GameObject.Find("UI").GetComponent<Canvas>();
        if (uiCamera == null || canvas == null)
            return;

        Vector2 canvasSize = canvas.GetComponent<RectTransform>().sizeDelta;
        Vector2 startPos = ScreenToCanvasPos(uiCamera.WorldToScreenPoint(pStartPos), canvasSize);
        Vector2 targetPos = ScreenToCanvasPos(uiCamera.WorldToScreenPoint(target.position), canvasSize);
        PlayFlyEffect("Prefabs/UI/UIEffect/ActiveEffect", startPos, targetPos, canvasSize, target, parent, coinAdd, effectNum);
    }

    /// <summary>
    /// Maps screen pixels to an offset from the canvas center: a 1080-wide screen, a 720-wide
    /// canvas and screen x 810 give (810 - 540) × 720 / 1080 = 180. Screen.width / 2 is integer
    /// division.
    /// </summary>
    Vector2 ScreenToCanvasPos(Vector3 screenPos, Vector2 canvasSize)
    {
        return new Vector2((screenPos.x - Screen.width / 2) * (canvasSize.x / Screen.width),
            (screenPos.y - Screen.height / 2) * (canvasSize.y / Screen.height));
    }

    /// <summary>
    /// Every piece starts at time 0, spreads to a random point within 20 percent of the canvas
    /// width over 0.4 to 0.6 seconds, then flies to the target in 0.8 to 1.2 seconds and is
    /// destroyed on arrival.
    /// </summary>
    void PlayFlyEffect(string path, Vector2 startPos, Vector2 targetPos, Vector2 canvasSize,
        Transform target, Transform parent, Action coinAdd, int effectNum)
    {
        Sequence sequence = DOTween.Sequence();
        for (int i = 0; i < effectNum; i++)
        {
            GameObject go = Instantiate(Resources.Load(path)) as GameObject;
            go.transform.SetParent(parent, false);
            RectTransform rect = go.GetComponent<RectTransform>();
            rect.anchoredPosition = startPos;

            //先散开,再飞向目标
            float spreadTime = UnityEngine.Random.Range(0.4f, 0.6f);
            sequence.Insert(0, rect.DOAnchorPos(startPos + UnityEngine.Random.insideUnitCircle * (canvasSize.x * 0.2f), spreadTime)
                .SetUpdate(true)
                .SetEase(Ease.OutSine));
            sequence.Insert(spreadTime, rect.DOAnchorPos(targetPos, UnityEngine.Random.Range(0.8f, 1.2f))
                .SetUpdate(true)
                .SetEase(Ease.InOutSine)
                .OnComplete(() => Destroy(go)));
        }
        // SetUpdate(true) runs the sequence on unscaled time, so it plays while timeScale is 0;
        // the appended callback comes after the longest inserted tween, so coinAdd fires once
        // after the last piece arrives.
        sequence.SetUpdate(true);
        sequence.AppendCallback(() =>
        {
            if (coinAdd != null)
                coinAdd();
        });
        // Tying the sequence to target lets DOTween's target-based calls stop it through that
        // transform.
        sequence.SetTarget(target);
        sequence.PlayForward();
    }
    #endregion


    #region 新武功提示
    /// <summary>
    /// Keys are the enum name, a hash and the index, so group A index 2 gives "A#2"; newSkillHint
    /// must be filled with the same format.
    /// </summary>
    public bool isNewSkill(SkillGroupData.GroupType groupType, int groupIndex)
    {
        string key = groupType + "#" + groupIndex;
        return playerSaveData.newSkillHint.Contains(key);
    }

    /// <summary>
    /// List.Remove drops only the first match and changes nothing when the key is absent; the save
    /// happens either way.
    /// </summary>
    public void RemoveNewSkill(SkillGroupData.GroupType groupType, int groupIndex)
    {
        string key = groupType + "#" + groupIndex;
        playerSaveData.newSkillHint.Remove(key);
        Save();
    }
    #endregion


    #region 装备相关
    public PlayerEquipment GetCurEquipment(EquipmentData.EquipmentTpye equipmentTpye)
    {
        return BattleManager.Instance.playerCtl.cEquipment.GetPlayerEquipment(equipmentTpye);
    }

    public bool UseEquipment(PlayerEquipment playerEquipment)
    {
        return BattleManager.Instance.playerCtl.cEquipment.GainEquipment(playerEquipment);
    }

    public void UnuseEquipment(PlayerEquipment playerEquipment)
    {
        BattleManager.Instance.playerCtl.cEquipment.LoseEquipment(playerEquipment);
    }
    #endregion


    #region 练功与穴位
    /// <summary>
    /// Starts a training session while today's count is under the configured daily limit, stamping
    /// the start time; the count is not reset by this method.
    /// </summary>
    public bool SyncGainAcuPower()
    {
        int dayCount = MonoSinglton<GameConfigMgr>.Instance.gameConfig.GetDayGainAcuCount();
        if (additionSaveData.gainAcuPowerCount < dayCount)
        {
            additionSaveData.gainAcuPowerTime = UnbiasedTime.Instance.Now().ToBinary().ToString();
            additionSaveData.gainAcuPowerCount++;
            additionSaveData.inGainAcuPower = true;
            Save();
            return true;
        }
        return false;
    }

    public void FasterGainAcuPower()
    {
        additionSaveData.gainAcuFasterCount++;
        Save();
    }

    /// <summary>
    /// Returns 0 when idle. The total is the single-session duration minus one GainAcuFasterTime
    /// per speed-up: 3600 minus 2 × 600 is 2400, so 1000 seconds elapsed leaves 1400.
    /// </summary>
    public float GetGainAcuRestTime()
    {
        if (!additionSaveData.inGainAcuPower)
            return 0;

        DateTime before = DateTime.FromBinary(long.Parse(additionSaveData.gainAcuPowerTime));
        float passTime = (float)(UnbiasedTime.Instance.Now() - before).TotalSeconds;
        float totalTime = MonoSinglton<GameConfigMgr>.Instance.gameConfig.GetGainAcuOnceDuration()
            - additionSaveData.gainAcuFasterCount * MonoSinglton<GameConfigMgr>.Instance.gameConfig.GainAcuFasterTime;
        if (passTime >= totalTime)
            return 0;
        return totalTime - passTime;
    }

    /// <summary>
    /// Only inGainAcuPower is checked, not the remaining time. The payout is 2 or 1 times the
    /// multiplier, the per-second rate and GainAcuOnceDuration, rounded: 1 × 1.5 × 2 × 3600 =
    /// 10800. Speed-ups are cleared for the next session.
    /// </summary>
    public double EndGainAcupower(bool isDouble)
    {
        if (!additionSaveData.inGainAcuPower)
            return 0;

        additionSaveData.inGainAcuPower = false;
        additionSaveData.gainAcuFasterCount = 0;
        double power = (isDouble ? 2 : 1)
            * MonoSinglton<GameConfigMgr>.Instance.gameConfig.GetGainAcuPowerMulti()
            * MonoSinglton<GameConfigMgr>.Instance.gameConfig.GetAcuPowerPerSecond()
            * MonoSinglton<GameConfigMgr>.Instance.gameConfig.GainAcuOnceDuration;
        power = System.Math.Round(power);
        additionSaveData.acuPower += power;
        Save();
        return power;
    }

    /// <summary>
    /// Points must be bought in order: pointIndex must equal the acupoint's next index, else both
    /// are logged and false returned. On success the whole CAcupoint state is copied into
    /// additionSaveData before saving.
    /// </summary>
    public bool GainAcupoint(int acuId, int pointIndex)
    {
        CAcupoint cAcupoint = BattleManager.Instance.playerCtl.cAcupoint;
        int nextIndex = cAcupoint.GetAcuNextPointIndex(acuId);
        if (nextIndex != pointIndex)
        {
            Debug.LogError("next unlockIndex = " + nextIndex);
            Debug.LogError("pointIndex = " + pointIndex);
            return false;
        }

        double needMat = MonoSinglton<GameConfigMgr>.Instance.FindAcupointsData(acuId).acupoints[pointIndex].needMat;
        if (additionSaveData.acuPower >= needMat)
        {
            additionSaveData.acuPower -= needMat;
            cAcupoint.GainAcupoint(acuId, pointIndex);
            additionSaveData.playerAcupoints = cAcupoint.ToSaveData();
            Save();
            GDTAD.sendAcupointCounter(acuId, pointIndex);
            return true;
        }
        return false;
    }

    /// <summary>
    /// First record with the uid, or null when none has it.
    /// </summary>
    public PlayerAcupoint FindPlayerAcupoint(int uid)
    {
        foreach (var item in additionSaveData.playerAcupoints)
        {
            if (item.uid == uid)
            {
                return item;
            }
        }
        return null;
    }

    public int GetAcuTreasureAddition()
    {
        return BattleManager.Instance.playerCtl.cAcupoint.GetTreasureAddition();
    }

    /// <summary>
    /// True when a record for MaxAcupointUid has reached MaxAcupointIndex; no other acupoint is
    /// checked.
    /// </summary>
    public bool AllAcupointsUnlock()
    {
        foreach (var item in additionSaveData.playerAcupoints)
        {
            if (item.uid == MonoSinglton<GameConfigMgr>.Instance.MaxAcupointUid
                && item.unlockIndex == MonoSinglton<GameConfigMgr>.Instance.MaxAcupointIndex)
            {
                return true;
            }
        }
        return false;
    }

    public float GetAtkDurationMulti()
    {
        return BattleManager.Instance.playerCtl.cAcupoint.GetAtkDurationMulti();
    }

    public float GetBonusDurationMulti()
    {
        return BattleManager.Instance.playerCtl.cAcupoint.GetBonusDurationMulti();
    }

    public float GetAutoMergeDurationMulti()
    {
        return BattleManager.Instance.playerCtl.cAcupoint.GetAutoDurationMulti();
    }
    #endregion


    #region 皮肤解锁
    /// <summary>
    /// Unlocks at most one skin per call: the skin after unlockSkinIndex unlocks when watchAdCount
    /// reaches its unLockAdCount, so index 0 with 5 ads against a need of 5 moves to index 1 and
    /// raises the red dot. Nothing happens once the last skin is unlocked.
    /// </summary>
    public void CheckSkillRed()
    {
        HeroSkinData.HeroInfo[] heroInfos = MonoSinglton<GameConfigMgr>.Instance.gameConfig.HeroSkinData.HeroInfos;
        HeroSkinData.HeroInfo nextInfo = null;
        GameManager.AdditionSaveData data = MonoSinglton<GameManager>.Instance.GetAdditionData();
        if (data.unlockSkinIndex < heroInfos.Length - 1)
        {
            nextInfo = heroInfos[data.unlockSkinIndex + 1];
        }
        if (nextInfo == null)
            return;

        if (data.watchAdCount >= nextInfo.unLockAdCount)
        {
            data.unlockSkinIndex++;
            data.showSkinRed = true;
            MonoSinglton<GameManager>.Instance.Save();
        }
    }
    #endregion


    #region 随机金锭
    private float randomMoneyGenTimer;
    private float randomMoneyShowTimer;
    /// <summary>
    /// Real seconds since the last nugget hid or was reset; BuyTriggerRandomMoney needs it to reach
    /// BuyTriggerRandomMoneyCD.
    /// </summary>
    private float buyTriggerTimer;
    /// <summary>
    /// -1 means no spawn delay has been rolled yet; CheckRandomMoney rolls one on first use.
    /// </summary>
    private float randomMoneyGenHeap = -1f;

    public bool hasRandomMoney { get; private set; }

    /// <summary>
    /// Two phases: while hidden and past RandomMoneyOpenLevel, a timer counts to a random delay
    /// between the configured min and max and then shows the nugget; while shown, a second timer
    /// hides it after RandomMoneyDuration and rolls the next delay. The level gate applies to the
    /// hidden phase only.
    /// </summary>
    public void CheckRandomMoney(float heap)
    {
        if (!hasRandomMoney)
        {
            if (playerSaveData.maxPassedSceneLevel < MonoSinglton<GameConfigMgr>.Instance.gameConfig.RandomMoneyOpenLevel)
                return;

            if (randomMoneyGenHeap < 0)
            {
                randomMoneyGenHeap = UnityEngine.Random.Range(MonoSinglton<GameConfigMgr>.Instance.gameConfig.RandomMoneyMinTime,
                    MonoSinglton<GameConfigMgr>.Instance.gameConfig.RandomMoneyMaxTime);
            }
            randomMoneyGenTimer += Time.deltaTime;
            if (randomMoneyGenTimer >= randomMoneyGenHeap)
            {
                randomMoneyGenTimer = 0;
                hasRandomMoney = true;
                Tea.onEvent("medicine_appear", new Dictionary<string, object>()
                {
                    { "appear_type", "random" },
                });
            }
            // Grows only while no nugget is shown and the level gate is passed.
            buyTriggerTimer += heap;
        }
        else
        {
            randomMoneyShowTimer += Time.deltaTime;
            if (randomMoneyShowTimer >= MonoSinglton<GameConfigMgr>.Instance.gameConfig.RandomMoneyDuration)
            {
                randomMoneyShowTimer = 0;
                hasRandomMoney = false;
                randomMoneyGenHeap = UnityEngine.Random.Range(MonoSinglton<GameConfigMgr>.Instance.gameConfig.RandomMoneyMinTime,
                    MonoSinglton<GameConfigMgr>.Instance.gameConfig.RandomMoneyMaxTime);
                buyTriggerTimer = 0;
            }
        }
    }

    /// <summary>
    /// Clamped at 0 so the countdown never reads negative.
    /// </summary>
    public float GetRandomMoneyRestTime()
    {
        float restTime = MonoSinglton<GameConfigMgr>.Instance.gameConfig.RandomMoneyDuration - randomMoneyShowTimer;
        return restTime >= 0 ? restTime : 0;
    }

    /// <summary>
    /// Hides the nugget and restarts both phases and the buy cooldown.
    /// </summary>
    public void ResetRandomMoney()
    {
        hasRandomMoney = false;
        randomMoneyShowTimer = 0;
        randomMoneyGenTimer = 0;
        randomMoneyGenHeap = UnityEngine.Random.Range(MonoSinglton<GameConfigMgr>.Instance.gameConfig.RandomMoneyMinTime,
            MonoSinglton<GameConfigMgr>.Instance.gameConfig.RandomMoneyMaxTime);
        buyTriggerTimer = 0;
    }

    /// <summary>
    /// Shows a nugget at once without waiting for the spawn timer.
    /// </summary>
    public void TestGenRandomMoney()
    {
        randomMoneyGenHeap = UnityEngine.Random.Range(MonoSinglton<GameConfigMgr>.Instance.gameConfig.RandomMoneyMinTime,
            MonoSinglton<GameConfigMgr>.Instance.gameConfig.RandomMoneyMaxTime);
        hasRandomMoney = true;
    }

    /// <summary>
    /// Forces a nugget with appear type "buy" only when none is showing and the buy cooldown has
    /// run out; returns whether it did.
    /// </summary>
    public bool BuyTriggerRandomMoney()
    {
        if (!hasRandomMoney && buyTriggerTimer >= MonoSinglton<GameConfigMgr>.Instance.gameConfig.BuyTriggerRandomMoneyCD)
        {
            TestGenRandomMoney();
            MonoSinglton<UIMgr>.Instance.OpenUI<UI_RandomMoney>("UI_RandomMoney").setAppearType("buy");
            Tea.onEvent("medicine_appear", new Dictionary<string, object>()
            {
                { "appear_type", "buy" },
            });
            return true;
        }
        return false;
    }
    #endregion


    #region 随机升级
    private float randomLvUpGenTimer;
    private float randomLvUpShowTimer;
    private float randomLvUpGenHeap = -1f;

    public bool hasRandomLvUp { get; private set; }

    /// <summary>
    /// Same two-phase timer as CheckRandomMoney for the random level-up offer, but the level gate
    /// stops both phases and there is no buy cooldown. Update in this class does not call it, and
    /// its timers use Time.deltaTime, so its caller must run it every frame.
    /// </summary>
    public void CheckRandomLvUp()
    {
        if (playerSaveData.maxPassedSceneLevel < MonoSinglton<GameConfigMgr>.Instance.gameConfig.RandomLvUpOpenLevel)
            return;

        if (!hasRandomLvUp)
        {
            if (randomLvUpGenHeap < 0)
            {
                randomLvUpGenHeap = UnityEngine.Random.Range(MonoSinglton<GameConfigMgr>.Instance.gameConfig.RandomLvUpMinTime,
                    MonoSinglton<GameConfigMgr>.Instance.gameConfig.RandomLvUpMaxTime);
            }
            randomLvUpGenTimer += Time.deltaTime;
            if (randomLvUpGenTimer >= randomLvUpGenHeap)
            {
                randomLvUpGenTimer = 0;
                hasRandomLvUp = true;
                Tea.onEvent("randomlvup_appear", null);
            }
        }
        else
        {
            randomLvUpShowTimer += Time.deltaTime;
            if (randomLvUpShowTimer >= MonoSinglton<GameConfigMgr>.Instance.gameConfig.RandomLvUpDuration)
            {
                randomLvUpShowTimer = 0;
                hasRandomLvUp = false;
                randomLvUpGenHeap = UnityEngine.Random.Range(MonoSinglton<GameConfigMgr>.Instance.gameConfig.RandomLvUpMinTime,
                    MonoSinglton<GameConfigMgr>.Instance.gameConfig.RandomLvUpMaxTime);
            }
        }
    }

    public float GetRandomLvRestTime()
    {
        float restTime = MonoSinglton<GameConfigMgr>.Instance.gameConfig.RandomLvUpDuration - randomLvUpShowTimer;
        return restTime >= 0 ? restTime : 0;
    }

    public void ResetRandomLvUp()
    {
        hasRandomLvUp = false;
        randomLvUpShowTimer = 0;
        randomLvUpGenTimer = 0;
        randomLvUpGenHeap = UnityEngine.Random.Range(MonoSinglton<GameConfigMgr>.Instance.gameConfig.RandomLvUpMinTime,
            MonoSinglton<GameConfigMgr>.Instance.gameConfig.RandomLvUpMaxTime);
    }

    public void TestGenRandomLvUp()
    {
        randomLvUpGenHeap = UnityEngine.Random.Range(MonoSinglton<GameConfigMgr>.Instance.gameConfig.RandomLvUpMinTime,
            MonoSinglton<GameConfigMgr>.Instance.gameConfig.RandomLvUpMaxTime);
        hasRandomLvUp = true;
    }
    #endregion


    public enum BGMState
    {
        Invaild,
        Normal,
        Boss,
    }

    public enum BuySkillResult
    {
        Succeed,
        LackMoney,
        Failed,
    }

    public enum GameMode
    {
        ShowMode,
        SceneLevelMode,
        ChallengeMode,
        BlockingMode,
    }
}
