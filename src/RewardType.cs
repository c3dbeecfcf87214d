/// <summary>
/// 宝箱奖励类型
/// Lottery tables may give the kind as an integer, so the order of the members is part of the data.
/// </summary>
public enum RewardType
{
    SkillMat,//武功碎片
    BuyMat,//内力碎片
    Equip,//装备
    EquipMat,//图纸
    Slab//铁块
}
