/// <summary>
/// A skill group put in an equipment slot, with the level of the piece in that slot.
/// </summary>
public class EquipGroup
{
    public int groupLv;
    public SkillGroup group;

    public EquipGroup(int groupLv, SkillGroup group)
    {
        this.groupLv = groupLv;
        this.group = group;
    }
}
