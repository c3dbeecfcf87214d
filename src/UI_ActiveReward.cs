/*
 * Popup for one daily activity reward. SetActiveReward records the reward index and fills either
 * the double-effect panel or the three-card skill panel. GetDoubleAward and GetSkillAward grant
 * the reward, report it to DailyMissionManager, refresh the mission list, send an analytics event
 * through Tea.onEvent and close the popup. These handlers read ActiveRewardIndex, isDoubleAtk and
 * skillSelectedIndex, so SetActiveReward must run before either get button is pressed.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_ActiveReward : MonoBehaviour
{
    /// <summary>
    /// -1 means no skill card is highlighted yet.
    /// </summary>
    public int skillSelectedIndex = -1;

    public Image Icon;
    public Image NameImage;
    public Text DoubleTitleText;
    public Text DoubleTimeText;
    [Header("图片")]
    public Sprite atkSprite;
    public Sprite bonusSprite;
    public Sprite atkNameSprite;
    public Sprite bonusNameSprite;

    public RectTransform SkillAwardRect;
    public RectTransform DoubleAwardRect;

    public UI_DailySkillAward[] ui_DailySkillAwards;
    public Text SkillAwardDesText;
    public Button SkillCloseButton;
    public Button DoubleCloseButton;
    public Button SkillGetButton;
    public Button DoubleGetButton;

    public Sprite[] skillBg;

    public int ActiveRewardIndex;

    public bool isDoubleAtk = true;

    private void Start()
    {
        SkillCloseButton.onClick.AddListener(() => { Close(); });
        DoubleCloseButton.onClick.AddListener(() => { Close(); });
        for (int i = 0; i < ui_DailySkillAwards.Length; i++)
        {
            // Copies i so each listener captures its own index; capturing i directly would hand
            // every card the loop's final value.
            int index = i;
            ui_DailySkillAwards[i].GetComponent<Button>().onClick.AddListener(()=>{SetSkillSelect(index);});
        }
        DoubleGetButton.onClick.AddListener(GetDoubleAward);
        SkillGetButton.onClick.AddListener(GetSkillAward);
    }

    public void SetSkillSelect(int index)
    {
        // Turns off the previous card's highlight so only one card stays selected.
        if (skillSelectedIndex >= 0)
        {
            ui_DailySkillAwards[skillSelectedIndex].SetSelected(false);
        }
        skillSelectedIndex = index;
        ui_DailySkillAwards[skillSelectedIndex].SetSelected(true);
    }

    public void SetActiveReward(int index, bool canGet)
    {
        ActiveRewardIndex = index;
        // Indexes 0 and 1 show the double panel for attack and income. Indexes 2 to 4 offer skill
        // group index 1, 2 or 3 in counts 3, 2 or 1, using skillBg 0 to 2. Any other index changes
        // no panel but still shows the popup.
        switch (index)
        {
            case 0: //战力X2
                SetDoubleAward(true, canGet);
                break;
            case 1: //收益X2
                SetDoubleAward(false, canGet);
                break;
            case 2: //A武功
                SetSkillAward(1, 3, canGet, skillBg[0]);
                break;
            case 3: //B武功
                SetSkillAward(2, 2, canGet, skillBg[1]);
                break;
            case 4: //C武功
                SetSkillAward(3, 1, canGet, skillBg[2]);
                break;
        }
        gameObject.gameObject.SetActive(true);
    }

    public void SetSkillAward(int groupIndex, int count, bool canGet, Sprite bg)
    {
        DoubleAwardRect.gameObject.SetActive(false);
        SkillAwardRect.gameObject.SetActive(true);
        // All three cards use the same group index and count and differ only in group type A, B or
        // C; each is deselected before a new choice is made.
        ui_DailySkillAwards[0].SetAward(SkillGroupData.GroupType.A, groupIndex, count, bg);
        ui_DailySkillAwards[0].SetSelected(false);
        ui_DailySkillAwards[1].SetAward(SkillGroupData.GroupType.B, groupIndex, count, bg);
        ui_DailySkillAwards[1].SetSelected(false);
        ui_DailySkillAwards[2].SetAward(SkillGroupData.GroupType.C, groupIndex, count, bg);
        ui_DailySkillAwards[2].SetSelected(false);
        SkillGetButton.interactable = canGet;
        // Selecting card 0 here means skillSelectedIndex is valid whenever the get button is
        // interactable.
        if (canGet)
        {
            SetSkillSelect(0);
            SkillAwardDesText.text = "选择一本适合自己的武功修炼";
        }
        else
        {
            SkillAwardDesText.text = "可从三种武功中任意选择一种\n活跃度不足无法领取奖励";
        }
        
    }

    public void SetDoubleAward(bool isDoubleAtk, bool canGet)
    {
        this.isDoubleAtk = isDoubleAtk;
        DoubleAwardRect.gameObject.SetActive(true);
        SkillAwardRect.gameObject.SetActive(false);
        Icon.sprite = isDoubleAtk? atkSprite : bonusSprite;
        DoubleTitleText.text = isDoubleAtk ? "战力 X2" : "收益 X2";
        NameImage.sprite = isDoubleAtk ? atkNameSprite : bonusNameSprite;
        if (canGet)
        {
            // Minutes shown equal config duration times the acupoint multiplier divided by 60; for
            // example, 1800 × 2 / 60 gives 60.
            DoubleTimeText.text = isDoubleAtk ?  string.Format("恭喜获得{0}分钟双倍攻击效果", MonoSinglton<GameConfigMgr>.Instance.gameConfig.doubleAttackDuration * MonoSinglton<BattleManager>.Instance.playerCtl.cAcupoint.GetAtkDurationMulti() / 60f): string.Format("恭喜获得{0}分钟双倍收益效果", MonoSinglton<GameConfigMgr>.Instance.gameConfig.doubleMoneyDuration * MonoSinglton<BattleManager>.Instance.playerCtl.cAcupoint.GetBonusDurationMulti() / 60f);
        }
        else
        {
            DoubleTimeText.text = "活跃度不足无法领取奖励";
        }
        DoubleGetButton.interactable = canGet;
    }

    private void Close()
    {
        gameObject.SetActive(false);
        // Re-shows the FillFrame of the daily mission panel behind this popup.
        MonoSinglton<UIMgr>.Instance.FindUI<UI_DailyMission>("UI_DailyMission").FillFrame.SetActive(true);
    }

    private void GetSkillAward()
    {
       // Reads the type, index and count that UI_DailySkillAward.SetAward stored on the selected
       // card.
       UI_DailySkillAward daily_sk = ui_DailySkillAwards[skillSelectedIndex];
       MonoSinglton<GameManager>.Instance.GetSkillGroup(daily_sk.groupType).GainMat(daily_sk.groupIndex, daily_sk.count);
       MonoSinglton<DailyMissionManager>.Instance.GainActiveReward(ActiveRewardIndex);
       MonoSinglton<UIMgr>.Instance.FindUI<UI_DailyMission>("UI_DailyMission").RefreshActiveRewards();
       string tea_event = "liveness_reward_get";
       var tea_param = new Dictionary<string, object>();
       tea_param.Add("reward_id", ActiveRewardIndex + 1);
       // Enum name plus 1-based group index; for example, type B with groupIndex 2 gives "B3".
       tea_param.Add("kungfu_type", $"{daily_sk.groupType}{daily_sk.groupIndex + 1}");
       Tea.onEvent(tea_event, tea_param);
       Close();
    }

    private void GetDoubleAward()
    {
        if (isDoubleAtk)
        {
            int doubleAttackDuration = MonoSinglton<GameConfigMgr>.Instance.gameConfig.doubleAttackDuration;
            // Under half a second of double attack left calls SyncDoubleAttack; otherwise the
            // config duration is added to the cached duration.
            if (MonoSinglton<GameManager>.Instance.GetDoubleAttackRestTime() < 0.5f)
                MonoSinglton<GameManager>.Instance.SyncDoubleAttack();
            else
                MonoSinglton<GameManager>.Instance.GetPlayerData().cacheDoubleAttackDuration += doubleAttackDuration;

            MonoSinglton<DailyMissionManager>.Instance.UpdateMissionCounter(DailyMissionType.ClickDoubleAtk);
        }
        else
        {
            int doubleMoneyDuration = MonoSinglton<GameConfigMgr>.Instance.gameConfig.doubleMoneyDuration;
            if (MonoSinglton<GameManager>.Instance.GetDoubleBonusRestTime() < 0.5f)
                MonoSinglton<GameManager>.Instance.SyncDoubleBonus();
            else
                MonoSinglton<GameManager>.Instance.GetPlayerData().cacheDoubleBonusDuration += doubleMoneyDuration;
            MonoSinglton<DailyMissionManager>.Instance.UpdateMissionCounter(DailyMissionType.ClickDoubleBonus);
        }
        // Saves after either branch and before the reward is marked as gained.
        MonoSinglton<GameManager>.Instance.Save();
        string tea_event = "liveness_reward_get";
        var tea_param = new Dictionary<string, object>();
        // reward_id is 1-based, so index 3 is sent as 4.
        tea_param.Add("reward_id", ActiveRewardIndex + 1);
        Tea.onEvent(tea_event, tea_param);
        MonoSinglton<DailyMissionManager>.Instance.GainActiveReward(ActiveRewardIndex);
        MonoSinglton<UIMgr>.Instance.FindUI<UI_DailyMission>("UI_DailyMission").RefreshActiveRewards();
        Close();
    }

}
