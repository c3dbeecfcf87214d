/// <summary>
/// 门派任务奖励类型
/// </summary>
public enum ItemType
{
    None,//宗门任务添加失败
    Skill,//技能
    Equip,//装备
    Gold,//金币
    Mat//材料
}
