/*
 * One selectable skill card in the daily reward popup. SetAward stores the group type, group index
 * and count that UI_ActiveReward reads when it grants the reward. It also fills the icon, names
 * and count text from the matching GameManager skill group. SetSelected only toggles the highlight
 * image.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_DailySkillAward : MonoBehaviour
{
    public Image FrameBg;
    public Image SelectedImage;   
    public Image SkillIcon;    
    public Text SkillTypeName;    
    public Text SkillNameAndCount;    
    public Text SkillCountText;    
    public SkillGroupData.GroupType groupType;
    public int groupIndex;
    public int count;
    public GameObject EffectLv3;
    public GameObject EffectLv4;

    public void SetAward(SkillGroupData.GroupType groupType, int groupIndex, int count, Sprite bg)
    {
        this.groupType = groupType;
        this.groupIndex = groupIndex;
        this.count = count;
        var group = MonoSinglton<GameManager>.Instance.GetSkillGroup(groupType);
        SkillIcon.sprite = group.GetIcon(groupIndex);
        SkillTypeName.text = group.GetSingleSkillData(groupIndex).skillData.skillTypeName;
        SkillNameAndCount.text = group.GetSingleSkillData(groupIndex).skillData.skillName;
        // A count of 3, for example, shows "X3".
        SkillCountText.text = "X" + count;
        FrameBg.sprite = bg;
        // Only group index 2 lights EffectLv3 and only index 3 lights EffectLv4, so index 1 shows
        // neither.
        EffectLv3.SetActive(groupIndex == 2);
        EffectLv4.SetActive(groupIndex == 3);
    }

    public void SetSelected(bool sel)
    {
        SelectedImage.gameObject.SetActive(sel);
    }

}
