/// <summary>
/// 每日任务类型
/// The names are parsed from DailyMissionTable, so they keep the table's spelling. Invaild is 0 and
/// the real missions run 1 to 16, because value minus one indexes the mission list.
/// </summary>
public enum DailyMissionType
{
    Invaild,
    PassLevel,//通关
    PassChanllengeLevel,//通过挑战关卡
    WaitchStory,//观看剧情
    ClickDoubleAtk,//双倍攻击
    ClickDoubleBonus,//双倍收益
    GainAcupower,//打坐
    GainAcupoint,//打通穴位
    SendSchoolStd,//派遣弟子
    GainMaxBox,//至尊宝箱
    GainFreeBox,//免费宝箱
    GainFreeCoin,//五十元宝
    EnhanceEquipment,//强化装备
    Block,//格挡
    WatchAD,//观看广告
    NewSkillUpBox,//顿悟
    RandomMoneyBox,//千年人参
    Max
}
