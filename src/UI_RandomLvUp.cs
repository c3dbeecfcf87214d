/*
 * Offers to raise one equipped skill slot by a single level in exchange for a completed rewarded
 * ad. SetSkill must run before the panel is used: it stores the slot index and skill that onGet
 * later changes. OnView pauses the battle. onGet registers the ad completion callback and then
 * requests the ad; on completion it updates the skill, the player's equipment group and saved
 * equipment, then closes the panel. Update redraws the countdown every frame and closes the panel
 * once the offer is gone.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class UI_RandomLvUp : UIBase
{
    public Button backButton, getButton;
    public RectTransform leftSkill, rightSkill;
    public UI_Skill skill;
    public Text counterText;

    void Start()
    {
        backButton.onClick.AddListener(Back);
        getButton.onClick.AddListener(onGet);
    }

    private int slotIndex;

    /// <summary>
    /// Fills both preview cards from the same skill: the left shows the current level, the right
    /// shows the level after upgrade. For example, a Level 3 skill shows 3 on the left and 4 on the
    /// right. Both cards reuse the skill's icon sprite and name text.
    /// </summary>
    public void SetSkill(int slotIndex, UI_Skill skill)
    {
        this.slotIndex = slotIndex;
        this.skill = skill;

        leftSkill.Find("Lv/Text").GetComponent<Text>().text = skill.Level.ToString();
        leftSkill.Find("Lv").gameObject.SetActive(true);
        leftSkill.Find("icon").GetComponent<Image>().sprite = skill.Icon.sprite;
        leftSkill.Find("icon/Text").GetComponent<Text>().text = skill.NameText.text;

        rightSkill.Find("Lv/Text").GetComponent<Text>().text = (skill.Level + 1).ToString();
        rightSkill.Find("Lv").gameObject.SetActive(true);
        rightSkill.Find("icon").GetComponent<Image>().sprite = skill.Icon.sprite;
        rightSkill.Find("icon/Text").GetComponent<Text>().text = skill.NameText.text;
    }

    public override void OnView()
    {
        base.OnView();

        MonoSinglton<GameManager>.Instance.PauseBattle();
    }

    public override void OnDisview()
    {
        base.OnDisview();
    }

    private void onGet()
    {
        if (!GDTAD.couldShow())
        {
            UI_Tips.ShowTips("当天次数已用完", 0);
            return;
        }

        // The callback is assigned before ShowReward so it is in place when the ad finishes.
        // Assigning it replaces any callback set earlier by another panel.
        GDTAD.ADFinishCallBack = (adComplete) =>
        {
            if (!adComplete)
                return;

            // An exception here is only logged; steps that already ran stay applied, such as the
            // incremented level, and Back is skipped so the panel stays open.
            try
            {
                skill.Level++;
                skill.LvText.text = skill.Level.ToString();

                var uiMain = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
                // The slot entry is replaced with a new EquipGroup that carries the incremented
                // level and the previous group.
                var heroGroup = MonoSinglton<BattleManager>.Instance.playerCtl.playerEquipGroup[slotIndex];
                MonoSinglton<BattleManager>.Instance.playerCtl.playerEquipGroup[slotIndex] =
                    new EquipGroup(skill.Level, heroGroup.group);
                MonoSinglton<GameManager>.Instance.SaveEquipmentData(uiMain.ui_Equipement.ToSaveData());
                MonoSinglton<GameManager>.Instance.ResetRandomLvUp();

                // Power refresh and the level-up effect run 0.2 seconds later, after Back has
                // already closed this panel.
                MonoSinglton<TimerManager>.Instance.ApplyTimer(0.2f, () =>
                {
                    MonoSinglton<BattleManager>.Instance.playerCtl.Status.RefreshPower();
                    uiMain.ShowLvUpEffect(slotIndex, skill.groupType);
                });

                var tea_name = "randomLvUp_get";
                var tea_properties = new Dictionary<string, object>();
                tea_properties.Add("randomLv", skill.Level);
                Tea.onEvent(tea_name, tea_properties);

                Back();
            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex);
            }

        };
        GDTAD.ShowReward("random_lvup");
    }


    void Back()
    {
        MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
    }

    void Update()
    {
        counterText.text = "倒计时：" + Utils.GetTimeString(MonoSinglton<GameManager>.Instance.GetRandomLvRestTime());
        // The panel closes itself whenever the level-up offer is no longer available, including
        // after ResetRandomLvUp in the reward path.
        if (!MonoSinglton<GameManager>.Instance.hasRandomLvUp)
        {
            Back();
        }
    }
}
