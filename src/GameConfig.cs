/*
 * Holds game tuning values edited in the Unity inspector, along with a few derived getters.
 * InitConfig must run before GetBuffIcon can find anything: it loads each grouped skill's data and
 * then builds buffIconsMap from buffIcons. The meditation getters read the acupoint enhancement
 * from BattleManager.Instance.playerCtl, which must exist when they are called.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class GameConfig : ScriptableObject
{
    [Header("显示剧情按钮的等级")]
    public int showPlotLevel;
    [Header("解锁剧情按钮的等级")]
    public int unlockPlotLevel;
    [Header("显示经脉按钮的等级")]
    public int showAcupointLevel;
    [Header("解锁经脉按钮的等级")]
    public int unlockAcupointLevel;
    [Header("显示装备按钮的等级")]
    public int showEquipLevel;
    [Header("解锁装备按钮的等级")]
    public int unlockEquipLevel;
    [Header("显示挑战按钮的等级")]
    public int showChallengeLevel;
    [Header("解锁挑战按钮的等级")]
    public int unlockChallengeLevel;
    [Header("显示门派按钮的等级")]
    public int showSchoolLevel;
    [Header("解锁门派按钮的等级")]
    public int unlockSchoolLevel;
    [Header("显示每日任务等级")]
    public int showDailyMissionLevel;
    [Header("解锁每日任务等级")]
    public int unlockDailyMissionLevel;
    [Header("--------------------")]
    [Header("是否开启新手引导")]
    public bool isOpenGuide;
    [Header("演示模式")]
    public bool ShowMode;
    [Header("主角默认模型")]
    public GameObject PlayerDefaultModel;

    /// <summary>
    /// Field initializers only set defaults for newly created assets; values saved in the asset
    /// take their place.
    /// </summary>
    [Header("合成界面显示最小等级")]
    public int minMergeLv = 5;

    [Header("自动合成持续时间")]
    public int autoMergeDuration = 3600;

    [Header("双倍攻击持续时间")]
    public int doubleAttackDuration = 3600;

    [Header("双倍金钱持续时间")]
    public int doubleMoneyDuration = 3600;

    [Header("剧情观看间隔")]
    public int storyShowIntervalTime = 1800;

    [Header("每天剧情观看次数限制")]
    public int storyShowPerDay = 8;

    [Header("首页观看5次广告获取的元宝数量")]
    public int FiveAdCoinNum = 50;

    [Header("离线收益奖励系数")]
    public double OfflineMoneyRatio = 0.2f;

    [Header("格挡关卡解锁等级")]
    public int BlockingModeUnlockLevel = 300;

    [Header("格挡功能解锁等级")]
    public int BlockingFunctionUnlockLevel = 200;

    [Header("新顿悟宝箱开启关卡")]
    public int NewSkillUpUnlockLevel = 25;

    [Header("新顿悟宝箱计数数量")]
    public int NewSkillUpShowCount = 40;

    [Header("默认新顿悟宝箱CD")]
    public float DefaultNewSkillUpCD = 30f;

    [Header("最小新顿悟宝箱CD")]
    public float MinNewSkillUpCD = 10f;

    [Header("新顿悟宝箱CD改变量")]
    public float NewSkillUpCdAddition = 5f;

    [Header("仓库升级需要的材料")]
    public List<int> shortageNeedMat;

    [Header("金钱单位")]
    public List<string> moneyUnit;

    [Header("段位信息")]
    [HideInInspector]
    public List<LevelInfo> levelInfos;

    [Header("七日签到奖励")]
    public List<SignInData> rewardInfos;

    [Header("技能组")]
    public List<SkillGroupData> skillGroups;

    [Header("Boss关Bgm(每50关)")]
    public string BoosLevelBgmEach50;
    [Header("Boss关Bgm")]
    public string BossLevelBgm;
    [Header("小怪关Bgm")]
    public string NormalLevelBgm;

    [Header("每日任务基础信息配置")]
    public List<DailyMissionBaseConfig> dailyMissionBaseConfigs;

    [Header("宝箱配置")]
    public List<TreasureData> TreasureDatas;

    [Header("Boss关卡图标")]
    public Sprite BossLevelSprite;
    [Header("正常关卡图标")]
    public Sprite NormalLevelSprite;

    [Header("日常任务元宝奖励数量")]
    [HideInInspector]
    public double DailyMissionCoinReward = 10f;

    /// <summary>
    /// Divides the daily count by 2 to the power of the enhancement, which is 0 or 1. The int cast
    /// truncates, so the default of 8 becomes 4 when enhanced, and 7 would become 3.
    /// </summary>
    public int GetDayGainAcuCount()
    {
        var power = BattleManager.Instance.playerCtl.cAcupoint.GetGainAcuEnhance();
        return (int)((float)DaylyGainAcuCount / Mathf.Pow(2, power));
    }

    /// <summary>
    /// Doubles the session length when enhanced, so the default of 3600 becomes 7200.
    /// </summary>
    public float GetGainAcuOnceDuration()
    {
        var power = BattleManager.Instance.playerCtl.cAcupoint.GetGainAcuEnhance();
        return (GainAcuOnceDuration) * Mathf.Pow(2, power);
    }

    [Header("单组内技能背景")]
    public List<Sprite> GroupSkillBgSprites;

    [Header("单组技能背景（细节面板）")]
    public List<Sprite> GroupSkillDetialBgSprites;

    [Header("Buff 文字颜色")]
    public Color[] BuffTextColors;

    [Header("Buff Outline 颜色")]
    public Color[] BuffOutlineColors;

    [Header("正常浮动文字尺寸")]
    public int FloatNormalFontSize;

    [Header("特效浮动文字尺寸")]
    public int FloatEffectFontSize;

    [Header("挑战配置")]
    public ChallengeAsset ChallengeAsset;

    [Header("英雄皮肤配置")]
    public HeroSkinData HeroSkinData;

    [Header("------------------------打坐配置------------------------")]
    [Header("每秒真气获取量")]
    public double AcuPowerPerSecond;

    /// <summary>
    /// Read through GetGainAcuOnceDuration, which scales it.
    /// </summary>
    [Header("单次打坐时间")]
    public float GainAcuOnceDuration = 3600;
    /// <summary>
    /// Read through GetDayGainAcuCount, which halves it when enhanced.
    /// </summary>
    [Header("每日打坐次数")]
    public int DaylyGainAcuCount = 8;
    [Header("打坐加速时间")]
    public float GainAcuFasterTime = 1800;
    public double GetAcuPowerPerSecond()
    {
        return AcuPowerPerSecond;
    }

    /// <summary>
    /// Returns 2.5 to the power of the enhancement: 1 normally, 2.5 when enhanced.
    /// </summary>
    public double GetGainAcuPowerMulti()
    {
        var power = BattleManager.Instance.playerCtl.cAcupoint.GetGainAcuEnhance();
        return Mathf.Pow(2.5f, power);
    }

    [Header("是否开启Debug控制台")]
    public bool isOpenDebugConsole;
    [Header("是否只记录Error")]
    public bool onlyShowError;

    /// <summary>
    /// Filled only by LoadIcon; it is empty until InitConfig runs.
    /// </summary>
    private Dictionary<CBuffType, BuffIcon> buffIconsMap = new Dictionary<CBuffType, BuffIcon>();
    [Header("Buff图标")]
    public List<BuffIcon> buffIcons;

    [Header("随机内力宝箱开启等级")]
    [Header("------------------ 随机内力宝箱 ------------------")]
    public int RandomMoneyOpenLevel;

    [Header("随机内力宝箱最小时间")]
    public float RandomMoneyMinTime;

    [Header("随机内力宝箱最大时间")]
    public float RandomMoneyMaxTime;

    [Header("随机内力宝箱奖励系数")]
    public float RandomMoneyRatio;

    [Header("随机内力宝箱持续时间")]
    public float RandomMoneyDuration;

    [Header("购买技能触发人参宝箱CD")]
    public float BuyTriggerRandomMoneyCD;

    [Header("随机等级宝箱开启等级")]
    [Header("------------------ 随机等级宝箱 ------------------")]
    [HideInInspector]
    public int RandomLvUpOpenLevel;

    [Header("随机等级宝箱最小时间")]
    [HideInInspector]
    public float RandomLvUpMinTime;

    [Header("随机等级宝箱最小时间")]
    [HideInInspector]
    public float RandomLvUpMaxTime;

    [Header("随机等级宝箱持续时间")]
    [HideInInspector]
    public float RandomLvUpDuration;

    [Header("格挡模式刷怪列表")]
    [Header("------------------")]
    public List<string> BlockingModeSpawnList;

    //根据 buffType 获取 buffIcon
    public BuffIcon GetBuffIcon(CBuffType buffType)
    {
        // Returns null for a buff type with no icon entry, and for every type before InitConfig.
        if (buffIconsMap.ContainsKey(buffType))
        {
            return buffIconsMap[buffType];
        }
        return null;
    }

    [Header("漫画配置")]
    public List<UI_CaricaturePart> CaricatureParts;

    [Header("品级图标")]
    public Sprite[] QualityIcon;

  

    [System.Serializable]
    public class LevelInfo
    {
        [Header("段位名称")]
        public string levelName;
        [Header("需求经验")]
        public int nextExp;
        [Header("段位图标")]
        public Sprite levelIcon;
        [Header("段位刷怪数据")]
        public string LevelSpawnData;
        [Header("升段刷怪数据")]
        public string LevelUpSpawnData;
    }

    [System.Serializable]
    public class BuffIcon
    {
        public CBuffType buffType;
        public Sprite buffIcon;
    }

    /// <summary>
    /// Clears the map first so it can be rebuilt. Two buffIcons entries with the same buffType make
    /// Add throw ArgumentException.
    /// </summary>
    private void LoadIcon()
    {
        buffIconsMap.Clear();
        foreach (var item in buffIcons)
        {
            buffIconsMap.Add(item.buffType, item);
        }
    }

    [System.Serializable]
    public class DailyMissionBaseConfig
    {
        [Header("任务类型")]
        public DailyMissionType dailyMissionType;
        [Header("任务标题")]
        public string MissionTitle;
        [Header("任务图标")]
        public Sprite MissionIcon;
    }


    /// <summary>
    /// A linear search that returns the first entry with a matching type, or null if there is none.
    /// </summary>
    public DailyMissionBaseConfig FindDailyMissionBase(DailyMissionType dailyMissionType)
    {
        foreach (var item in dailyMissionBaseConfigs)
        {
            if (item.dailyMissionType == dailyMissionType)
                return item;
        }
        return null;
    }

    /// <summary>
    /// Skill data is loaded before the icon map is built; both must finish before skills or buff
    /// icons are read.
    /// </summary>
    public void InitConfig()
    {
        foreach (var item in skillGroups) {
            foreach (var data in item.groupSkillDatas) {
                data.LoadSingleSkillData();
            }
        }
        LoadIcon();
    }
    [Header("离线奖励间隔最短时间")]
    public ulong offlineMinTime;
    [Header("离线奖励间隔最长时间")]
    public ulong offlineMaxTime;

    public class PlayerSkin
    {
        public string identity;
        public Material skinMat;
    }

    [Header("免费装备开启等级")]
    public int freeEquipUnlockLevel = 200;

    [Header("推荐战斗力系数")]
    public double refrencePowerRate = 75;
}
