/*
 * Offers a one-level upgrade of a skill slot in exchange for a rewarded ad. SetSkill shows the
 * current level on the left and the next level on the right. OnView pauses the battle and looks up
 * UI_Main, which OnDisview and both buttons then use. A completed ad raises the level, replaces
 * the slot's EquipGroup, saves, and refreshes power. Declining sends a cancel event and restarts
 * the host's upgrade cooldown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_NewSkillLvUp : UIBase
{
    public Button backButton;
    public Button getButton;
    public RectTransform leftSkill, rightSkill;
    public UI_Skill skill;
    private int slotIndex;
    /// <summary>
    /// HostUI is set in OnView, so OnDisview and the back button rely on OnView having run first.
    /// </summary>
    private UI_Main HostUI;
    public float interval;
    public float count;
    // Use this for initialization
    void Start()
    {
        backButton.onClick.AddListener(() => {
            // Backing out passes true to the host's cooldown switch, while a completed ad passes
            // false.
            NotifyCancel();
            HostUI.ChangeSkillUpCD(true);
            Back();
        });
        getButton.onClick.AddListener(onGet);
    }
    public void SetSkill(int slotIndex, UI_Skill skill)
    {
        this.slotIndex = slotIndex;
        this.skill = skill;
        leftSkill.Find("Lv/Text").GetComponent<Text>().text = skill.Level.ToString();
        leftSkill.Find("Lv").gameObject.SetActive(true); ;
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
        HostUI = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
    }
    public override void OnDisview()
    {
        base.OnDisview();
        HostUI.ResetNewSkillUp();
    }

    private void onGet()
    {
        if (!GDTAD.couldShow())
        {
            UI_Tips.ShowTips("无广告，无法观看", 0, 1.5f, false);
            return;
        }
        GDTAD.ADFinishCallBack = (bool adComplete) =>
        {
            if (!adComplete) {
                return;
            }
            // Any exception is logged. Back is the last step inside the try, so a failure at an
            // earlier step leaves this panel open.
            try {
                skill.Level += 1;
                skill.LvText.text = skill.Level.ToString();
                var mainui = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
                // The EquipGroup at slotIndex is replaced by a new one holding the raised level
                // and the old group, rather than being changed in place.
                var group = MonoSinglton<BattleManager>.Instance.playerCtl.playerEquipGroup[slotIndex];
                MonoSinglton<BattleManager>.Instance.playerCtl.playerEquipGroup[slotIndex] = new EquipGroup(skill.Level, group.group);
                // Saves the main equipment panel's state after the level change.
                MonoSinglton<GameManager>.Instance.SaveEquipmentData(mainui.ui_Equipement.ToSaveData());
                MonoSinglton<GameManager>.Instance.ResetRandomLvUp();
                HostUI.ChangeSkillUpCD(false);
                // The power refresh and the level-up effect run 0.2 s later on the timer.
                MonoSinglton<TimerManager>.Instance.ApplyTimer(0.2f, () =>
                {
                    MonoSinglton<BattleManager>.Instance.playerCtl.Status.RefreshPower();
                    mainui.ShowLvUpEffect(slotIndex, skill.groupType);
                }, true);
                MonoSinglton<DailyMissionManager>.Instance.UpdateMissionCounter(DailyMissionType.NewSkillUpBox);
                Singlton<AudioManager>.Instance.ClcickButton();
                Back();
            }
            catch (System.Exception e) {
                Debug.LogError(e);
            }
        };
        GDTAD.ShowReward("random_lvup");

        // This event is sent right after the ad is requested, whether or not the ad is later
        // completed.
        var param = new Dictionary<string, string>();
        param.Add("interval", this.interval + "");
        param.Add("count", this.count + "");

        param.Add("detail", this.interval + ", " + this.count);
        Umeng.Analytics.Event("SkillLevelAd", param);
    }
 
    void Back()
    {
        MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
    }

    /// <summary>
    /// Stores the values that all three analytics events send, then sends the detail event. The
    /// detail field joins both values: interval 30 and count 2 give "30, 2".
    /// </summary>
    public void NotifyCDAndCount(float interval, float count) {
        Debug.Log("Notify interval = " + interval + ",count = " + count);
        this.interval = interval;
        this.count = count;

		var param = new Dictionary<string,string>();
		param.Add("interval",this.interval+"");
		param.Add("count",this.count+"");
        param.Add("detail", this.interval + ", " + this.count);
        Umeng.Analytics.Event("SkillLevelDetail",param);
	}

    public void NotifyCancel()
    {
        Debug.Log("Notify Cancel" );
        var param = new Dictionary<string, string>();
        param.Add("interval", this.interval + "");
        param.Add("count", this.count + "");
        param.Add("detail", this.interval + ", " + this.count);
        Umeng.Analytics.Event("SkillLevelAdCancel", param);
    }
}
