/// <summary>
/// 弟子存档
/// A class, because the save entries are changed in place through the array.
/// </summary>
public class DiscipleSavaData
{
    public int state; //0:未招募;1:空闲;2:任务中

    public int level = 1;

    public int exp;
}
