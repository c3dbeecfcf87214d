/// <summary>
/// 弟子状态
/// Stored as an int in DiscipleSavaData.state: 0 not recruited, 1 free, 2 on a mission (the code
/// writes the 2 as a literal).
/// </summary>
public enum DiscipleState
{
    NULL = 0,//未招募
    CANCHOOSE = 1//空闲,可以派遣
}
