/*
 * Shows a money box that grants an amount scaled by the player's buy level, claimed either free on
 * the first box or through a rewarded ad. OnView computes the amount, builds the hours label and
 * picks which claim button to show. Both claim paths double the amount while a double-bonus timer
 * is running, send a medicine_get event with appear_type, close the panel, reset the random money
 * offer and count a daily mission. setAppearType should be called before a claim so the event
 * carries the type. Update keeps the countdown and double marker current and closes the box once
 * the offer is gone.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 免费领取的被动增加人参收入的箱子
/// </summary>
public class UI_RandomMoney : UIBase
{
    public RectTransform moneyBg, IconBg;
    public Text MoneyText;
    public Button backButton, getButton, freeGetButton;
    double addMoney;
    public Text counterText;
    public RectTransform doubleImage;

    private string type;

    void Start()
    {
        backButton.onClick.AddListener(() =>
        {
            MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
        });

        getButton.onClick.AddListener(onGet);
        freeGetButton.onClick.AddListener(onFreeGet);
    }

    public void setAppearType(string type)
    {
        this.type = type;
    }

    public override void OnView()
    {
        base.OnView();

        MonoSinglton<GameManager>.Instance.PauseBattle();
        backButton.interactable = true;
        // The amount is recomputed on every open. For example, buyLevel 5 with RandomMoneyRatio
        // 120 gives addMoney 600.
        addMoney = MonoSinglton<GameManager>.Instance.GetPlayerData().buyLevel*
            MonoSinglton<GameConfigMgr>.Instance.gameConfig.RandomMoneyRatio;
        Debug.Log((MonoSinglton<GameConfigMgr>.Instance.gameConfig.RandomMoneyRatio/
            MonoSinglton<GameConfigMgr>.Instance.gameConfig.OfflineMoneyRatio/3600d).ToString("0"));
        // The label ignores buy level: RandomMoneyRatio / OfflineMoneyRatio / 3600, rounded to a
        // whole number. For example, 7200 / 2 / 3600 shows "+1".
        MoneyText.text = string.Format("+{0} 小时功力收益", (MonoSinglton<GameConfigMgr>.Instance.gameConfig.RandomMoneyRatio/
            MonoSinglton<GameConfigMgr>.Instance.gameConfig.OfflineMoneyRatio/3600d).ToString("0"));
        // Only the first box is free; onFreeGet clears this flag, so later opens show the ad
        // button instead.
        if (MonoSinglton<GameManager>.Instance.GetPlayerData().isFirstRandomMoneyBox)
        {
            getButton.gameObject.SetActive(false);
            freeGetButton.gameObject.SetActive(true);
        }
        else
        {
            getButton.gameObject.SetActive(true);
            freeGetButton.gameObject.SetActive(false);
        }
    }

    private void onGet()
    {
        if (!GDTAD.couldShow())
        {
            UI_Tips.ShowTips("当天次数已用完", 0);
            return;
        }
        
        GDTAD.ADFinishCallBack = (adComplete) =>
        {
            if (!adComplete)
            {
                return;
            }
            // The back button stays disabled until OnView re-enables it on the next open.
            backButton.interactable = false;
            var uiMain = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
            var tea_name = "medicine_get";
            var tea_properties = new Dictionary<string, object>();
            tea_properties.Add("if_double_reward", MonoSinglton<GameManager>.Instance.GetDoubleBonusRestTime() > 0);
            tea_properties.Add("appear_type", type);
            Tea.onEvent(tea_name, tea_properties);
            // Money is credited only when the coin effect completes, after this panel has closed.
            // The double-bonus check runs at that moment. If the bonus runs out during the effect,
            // the single amount is paid even though the event reported it as doubled.
            MonoSinglton<GameManager>.Instance.ShowCoinAddEffect(uiMain.RenShenIcon.transform.position,
            uiMain.moneytext.transform, uiMain.transform, () =>
            {
                if (MonoSinglton<GameManager>.Instance.GetDoubleBonusRestTime() > 0)
                {
                    MonoSinglton<GameManager>.Instance.GainMoney(2 * addMoney);
                }
                else
                {
                    MonoSinglton<GameManager>.Instance.GainMoney(addMoney);
                }
            });
            uiMain.ShowRenShen(2);

            // The panel closes right away, so the coin effect and ShowRenShen play on the main UI.
            MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
            MonoSinglton<GameManager>.Instance.ResetRandomMoney();
            MonoSinglton<DailyMissionManager>.Instance.UpdateMissionCounter(DailyMissionType.RandomMoneyBox);
        };
        GDTAD.ShowReward("random_money");
    }

    private void onFreeGet()
    {
        // The free path credits the money immediately instead of waiting for a coin effect.
        if (MonoSinglton<GameManager>.Instance.GetDoubleBonusRestTime() > 0)
        {
            MonoSinglton<GameManager>.Instance.GainMoney(2 * addMoney);
        }
        else
        {
            MonoSinglton<GameManager>.Instance.GainMoney(addMoney);
        }
        var tea_name = "medicine_get";
        var tea_properties = new Dictionary<string, object>();
        tea_properties.Add("if_double_reward", MonoSinglton<GameManager>.Instance.GetDoubleBonusRestTime() > 0);
        tea_properties.Add("appear_type", type);
        Tea.onEvent(tea_name, tea_properties);
        // The flag is cleared and Save is called right away, so the free claim is available only
        // once.
        MonoSinglton<GameManager>.Instance.GetPlayerData().isFirstRandomMoneyBox = false;
        MonoSinglton<GameManager>.Instance.Save();
        MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
        MonoSinglton<GameManager>.Instance.ResetRandomMoney();
        MonoSinglton<DailyMissionManager>.Instance.UpdateMissionCounter(DailyMissionType.RandomMoneyBox);
    }

    public override void OnDisview()
    {
        base.OnDisview();
    }

    private void Update()
    {
        counterText.text = "倒计时：" + Utils.GetTimeString(MonoSinglton<GameManager>.Instance.GetRandomMoneyRestTime());
        if (!MonoSinglton<GameManager>.Instance.hasRandomMoney)
        {
            MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
        }
        // The double marker tracks the bonus timer each frame. It hides as soon as the remaining
        // time reaches zero.
        doubleImage.gameObject.SetActive(MonoSinglton<GameManager>.Instance.GetDoubleBonusRestTime() > 0);
    }

}
