/// <summary>
/// 装备品质
/// The integer values index per-quality lists (EquipmentData's table sections, QualityIcon), and
/// advancing adds one, so the order runs from White = 0 up to Gold.
/// </summary>
public enum QualityLevel
{
    White,//白
    Green,//绿
    Blue,//蓝
    Purple,//紫
    Gold//金
}
