/// <summary>
/// 背包排序方式
/// Saved as its integer value in the addition save, so the order of the members must not change.
/// </summary>
public enum SortType
{
    SortByEquip,//按装备种类,再按品质
    SortByCoin//按品质,再按装备种类
}
