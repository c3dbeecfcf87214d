/*
 * Fills one reward cell from a UI_Reward.RewardData, with one branch for each handled RewardType:
 * buy material, skill material, equipment, equipment material and slab. Each branch decides which
 * of the icon, slider, EquipItem and OtherReward objects are visible, sets the count, name and
 * frame sprites, and plays the lv3 or lv4 particle effect for higher tiers. The buy and skill
 * material branches show progress as the player's saved amount plus this reward against the amount
 * the next level needs, read from GameManager, GameConfigMgr or the skill group. After the switch,
 * cells whose name lacks "Big" scale their particles to the parent grid's cell width.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UI_Reward_Item : MonoBehaviour
{
    public Image Icon;
    public Image Background;
    public Text rewardNum;
    public Slider Slider;
    public Text matCount;
    public Text Level;
    public Text rewardName;
    public Text SkillTypeName;
    public GameManager UpTips;

    [Header("装备组件")]
    public EquipItem EquipItem;
    public ParticleSystem lv3;
    public ParticleSystem lv4;
    [Header("升级提示")]
    public GameObject UpgradeTips;

    [Header("额外奖励内容")]
    public GameObject OtherReward;
    /// <summary>
    /// isOther only affects OtherReward in the material and slab branches, and the Equip branch
    /// always hides it. Any other RewardType value falls through the switch with nothing set, but
    /// it still reaches the particle scaling at the end.
    /// </summary>
    public void Init(UI_Reward.RewardData data, bool isOther = false)
    {
        switch (data.RewardType)
        {
            case RewardType.BuyMat:
                {
                    if (OtherReward != null)
                    {
                        OtherReward.SetActive(isOther);
                    }
                    Slider.gameObject.SetActive(true);
                    Icon.gameObject.SetActive(true);
                    if (EquipItem != null)
                    {
                        EquipItem.gameObject.SetActive(false);
                    }
                    lv3.gameObject.SetActive(false);
                    lv4.gameObject.SetActive(false);
                    rewardNum.text = "x " + data.rewardNum;
                    lv3.gameObject.SetActive(false);
                    lv4.gameObject.SetActive(false);
                    if (SkillTypeName != null)
                    {
                        SkillTypeName.text = "";
                    }
                    rewardName.text = "内力碎片";
                    Icon.sprite = Resources.Load("UI/Skill/UI_skills_icon_lv", typeof(Sprite)) as Sprite;
                    GameManager.PlayerSaveData playdata = GameManager.Instance.GetPlayerData();
                    Level.text = string.Format("{0}", playdata.buyLevel);
                    BuyConfigTable.BuyConfigData lvconfig = GameConfigMgr.Instance.FindBuyData(playdata.buyLevel);
                    // Progress counts the reward as already added. With buyMat 30, a reward of 20
                    // and NeedMat 40, the text reads "50/40" and UpgradeTips turns on because 50
                    // >= 40. The slider is given 1.25, which the Slider clamps to its maxValue.
                    matCount.text = string.Format("{0}/{1}", playdata.buyMat + data.rewardNum, lvconfig.NeedMat);
                    UpgradeTips.SetActive(playdata.buyMat + data.rewardNum >= lvconfig.NeedMat);
                    Slider.value = (float)(playdata.buyMat + data.rewardNum) / lvconfig.NeedMat;
                    Sprite levelFrame = Resources.Load("UI/Skill/UI_Skills_frame_3", typeof(Sprite)) as Sprite;
                    Background.sprite = levelFrame;
                    lv3.gameObject.SetActive(true);
                    lv3.Play();
                }
                break;
            case RewardType.SkillMat:
                {
                    if (OtherReward != null)
                    {
                        OtherReward.SetActive(isOther);
                    }
                    Slider.gameObject.SetActive(true);
                    Icon.gameObject.SetActive(true);
                    if (EquipItem != null)
                    {
                        EquipItem.gameObject.SetActive(false);
                    }
                    lv3.gameObject.SetActive(false);
                    lv4.gameObject.SetActive(false);
                    rewardNum.text = "x " + data.rewardNum;
                    // groupIndex is treated as 1-based. It picks the particle tier directly, 3 or
                    // 4, and other values play none. The slot passed to every SkillGroup lookup
                    // and to the skillStarLevel array is index - 1.
                    int index = data.groupIndex;
                    switch (index)
                    {
                        case 3:
                            {
                                lv3.gameObject.SetActive(true);
                                lv3.Play();
                            }
                            break;

                        case 4:
                            {
                                lv4.gameObject.SetActive(true);
                                lv4.Play();
                            }
                            break;
                    }
                    SkillGroup group = GameManager.Instance.GetSkillGroup(data.Type);
                    // When the slot's star level is 0, SkillLevelUp is called on it before any of
                    // its data is read, so showing this reward also changes the group, not only
                    // the UI.
                    if (group.skillStarLevel[index - 1] == 0)
                    {
                        group.SkillLevelUp(index - 1);
                    }
                    SkillGroupData.SingleSkillData skilldata = group.GetSingleSkillData((int)index - 1);
                    rewardName.text = skilldata.skillData.skillName;

                    Icon.sprite = group.GetIcon(index - 1);
                    // GetNextNeedMat returns int.MaxValue for a slot with no further level. That
                    // case switches the text to the max-level label and hides UpgradeTips.
                    // Otherwise the same current-plus-reward comparison as in the buy branch
                    // decides the tip.
                    if (group.GetNextNeedMat(index - 1) < int.MaxValue)
                    {
                        matCount.text = string.Format("{0}/{1}", group.GetCurMat(index - 1) + data.rewardNum, group.GetNextNeedMat(index - 1));
                        if(UpgradeTips != null)
                        {
                            UpgradeTips.SetActive(group.GetCurMat(index - 1) + data.rewardNum >= group.GetNextNeedMat(index - 1));
                        }
                    }
                    else
                    {
                        matCount.text = "最高等级";
                        if (UpgradeTips != null)
                        {
                            UpgradeTips.SetActive(false);
                        }
                    }
                    Level.text = string.Format("{0}", group.skillStarLevel[index - 1]);
                    Slider.value = (float)(group.GetCurMat(index - 1) + data.rewardNum) / group.GetNextNeedMat(index - 1);
                    // Frame sprites are picked by suffix, so groupIndex n needs a
                    // UI_Skills_frame_n sprite under Resources. The buy and slab branches always
                    // use frame 3.
                    Sprite levelFrame = Resources.Load("UI/Skill/UI_Skills_frame_" + index, typeof(Sprite)) as Sprite;
                    Background.sprite = levelFrame;
                    if (SkillTypeName != null)
                    {
                        SkillTypeName.text = skilldata.skillData.skillTypeName;
                    }
                }
                
                break;
            case RewardType.Equip:
                {
                    if (OtherReward != null)
                    {
                        OtherReward.SetActive(false);
                    }
                    UpgradeTips.SetActive(false);
                    Slider.gameObject.SetActive(false);
                    Icon.gameObject.SetActive(false);
                    EquipItem.gameObject.SetActive(true);
                    // The equipment is built here from the reward's identity and quality, with a
                    // third argument of 1, and is used for display. The background comes from its
                    // quality, and BgQuality is made non-interactable.
                    PlayerEquipment playerEquipment = new PlayerEquipment(data.equipIdentity, data.equipLevel, 1);
                    Background.sprite = playerEquipment.getQualityBgSprite();
                    EquipItem.SetupEquip(playerEquipment);
                    EquipItem.BgQuality.interactable = false;
                    rewardNum.text = "x " + data.rewardNum;
                    rewardName.text = playerEquipment.qualitySetup.equipmentName;
                    lv3.gameObject.SetActive(false);
                    lv4.gameObject.SetActive(false);
                    // Only Purple and Gold qualities get an effect: Purple plays lv3 and Gold
                    // plays lv4. Both effects were switched off just above, so every other quality
                    // shows none.
                    switch (data.equipLevel)
                    {
                        case QualityLevel.Purple:
                            {
                                lv3.gameObject.SetActive(true);
                                lv3.Play();
                            }
                            break;
                        case QualityLevel.Gold:
                            {
                                lv4.gameObject.SetActive(true);
                                lv4.Play();
                            }
                            break;
                    }
                }
                break;
            case RewardType.EquipMat:
                {
                    if (OtherReward != null)
                    {
                        OtherReward.SetActive(isOther);
                    }
                    Slider.gameObject.SetActive(false);
                    Icon.gameObject.SetActive(true);
                    if (EquipItem != null)
                    {
                        EquipItem.gameObject.SetActive(false);
                    }
                    lv3.gameObject.SetActive(false);
                    lv4.gameObject.SetActive(false);
                    UpgradeTips.SetActive(false);
                    rewardNum.text = "x " + data.rewardNum;
                    // Quality is matched here by its integer value: 3 plays lv3 and 4 plays lv4.
                    switch ((int)data.equipLevel)
                    {
                        case 3:
                            {
                                lv3.gameObject.SetActive(true);
                                lv3.Play();
                            }
                            break;
                        case 4:
                            {
                                lv4.gameObject.SetActive(true);
                                lv4.Play();
                            }
                            break;
                    }
                    // The frame number is the quality value plus one, capped at 4. Quality 2 gives
                    // frame 3, while qualities 3 and 4 both give frame 4.
                    int indexqu = (int)data.equipLevel + 1;
                    int index = indexqu > 4 ? 4 : indexqu;
                    Sprite levelFrame = Resources.Load("UI/Skill/UI_Skills_frame_" + index, typeof(Sprite)) as Sprite;
                    Background.sprite = levelFrame;
                    // The icon and name come from the blueprint config entry for this equipment
                    // type and quality.
                    BlueprintQuality bpdata = GameConfigMgr.Instance.blueprintData.FindBlueprintQuality(data.EquipmentType, data.equipLevel);
                    Icon.sprite = bpdata.Icon;
                    rewardName.text = bpdata.Name;
                }
                break;
            case RewardType.Slab:
                {
                    if (OtherReward != null)
                    {
                        OtherReward.SetActive(isOther);
                    }
                    Slider.gameObject.SetActive(false);
                    Icon.gameObject.SetActive(true);
                    Icon.sprite = Resources.Load("UI/Equip/UI_Equip_icon_iron", typeof(Sprite)) as Sprite;
                    if (EquipItem != null)
                    {
                        EquipItem.gameObject.SetActive(false);
                    }
                    lv3.gameObject.SetActive(false);
                    lv4.gameObject.SetActive(false);
                    UpgradeTips.SetActive(false);
                    rewardNum.text = "x " + data.rewardNum;
                    rewardName.text = "铁块";
                    Sprite levelFrame = Resources.Load("UI/Skill/UI_Skills_frame_3", typeof(Sprite)) as Sprite;
                    Background.sprite = levelFrame;
                    
                    lv3.gameObject.SetActive(true);
                    lv3.Play();
                }
                break;
        }
        // Cells with "Big" in their name keep their particle scale and skip the grid lookup. Every
        // other cell needs a GridLayoutGroup on its parent.
        if (transform.name.Contains("Big"))
        {
            return;
        }
        float FrameSize = transform.parent.GetComponent<GridLayoutGroup>().cellSize.x;
        // Particles are sized for a 168-wide cell. In a 126-wide grid cell the factor is 0.75, and
        // it is multiplied onto the current local scale of both lv3 and lv4.
        lv3.gameObject.transform.localScale *= FrameSize / 168;
        lv4.gameObject.transform.localScale *= FrameSize / 168;
    }
}
