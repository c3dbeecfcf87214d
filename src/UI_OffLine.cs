/*
 * Pays out money earned while offline. SetMoney stores the amount and shows it. The plain button
 * pays the amount once, and the ad button pays double after a completed rewarded ad. In both cases
 * a coin effect flies from the amount to the main money text, and only when that effect finishes
 * is the money granted, the panel closed and the payout recorded.
 */
using UnityEngine;
using UnityEngine.UI;
public class UI_OffLine : UIBase
{
    public Button getButton, doubleGetButton;

    public Text moneyText;

    /// <summary>
    /// Amount set by SetMoney, paid as it is or doubled.
    /// </summary>
    private double offlineMoney;
    // Use this for initialization
    void Start()
    {
        getButton.onClick.AddListener(onGet);
        doubleGetButton.onClick.AddListener(onDoubleGet);

    }
    private void onGet()
    {
        // Both buttons are disabled at once, so the payout effect cannot be started twice.
        getButton.interactable = false;
        doubleGetButton.interactable = false;
        var mainui = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
        MonoSinglton<GameManager>.Instance.ShowCoinAddEffect(moneyText.transform.position, mainui.moneytext.transform,transform, () =>
        {
            MonoSinglton<GameManager>.Instance.GainMoney(offlineMoney);
            MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
            MonoSinglton<GameManager>.Instance.SetGainOfflineMoney();
        },true,10);       
    }
    private void onDoubleGet()
    {
        if (!GDTAD.couldShow())
        {
            UI_Tips.ShowTips("无广告，无法观看", 0, 1.5f, false);
            return;
        }
        // The buttons are disabled before the ad; an ad not finished returns early and enables them
        // again.
        getButton.interactable = false;
        doubleGetButton.interactable = false;
        GDTAD.ADFinishCallBack = (bool adComplete) =>
        {
            if (!adComplete) {
                getButton.interactable = true;
                doubleGetButton.interactable = true;
                return;
            }
            var mainui = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
            MonoSinglton<GameManager>.Instance.ShowCoinAddEffect(moneyText.transform.position, mainui.moneytext.transform, transform, () =>
            {
                // Double payout: for example, 1500 earned offline gives 3000.
                MonoSinglton<GameManager>.Instance.GainMoney(2*offlineMoney);
                MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
                MonoSinglton<GameManager>.Instance.SetGainOfflineMoney();
                MonoSinglton<GameManager>.Instance.ResumeBattle();
            }, true,10);
        };
        GDTAD.ShowReward("offline");
    }
    public override void OnView()
    {
        base.OnView();
        // The buttons are re-enabled every time the panel is shown, because a payout leaves them
        // disabled.
        getButton.interactable = true;
        doubleGetButton.interactable = true;
        MonoSinglton<GameManager>.Instance.PauseBattle();
        this.transform.SetAsLastSibling();
    }
    public override void OnDisview()
    {
        base.OnDisview();
        MonoSinglton<GameManager>.Instance.ResumeBattle();
    }
    public void SetMoney(double money)
    {
        moneyText.text = Utils.GetNumberString(money);
        offlineMoney = money;
        transform.SetAsLastSibling();
    }
}
