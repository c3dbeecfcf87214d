/// <summary>
/// Screen names passed to UIMgr.OpenUI; each equals its prefab name under Prefabs/UI.
/// </summary>
public static class UIName
{
    public const string UI_Skills = "UI_Skills";
    public const string UI_NewSkillUp = "UI_NewSkillUp";
    public const string UI_Quality = "UI_Quality";
    public const string UI_Treasure = "UI_Treasure";
}
