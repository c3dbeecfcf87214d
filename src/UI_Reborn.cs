/*
 * Offers a revive through a rewarded ad, with 10 seconds of real time to choose. OnView pauses the
 * battle and starts the timer. A completed ad closes the panel and continues the current level.
 * Cancelling, or running out the timer, closes the panel, records the current level as
 * failedBossLevel and reports the battle as failed. onCancel gates the timeout: OnView sets it,
 * and requesting the ad clears it.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;


/// <summary>
/// 复活界面
/// </summary>
public class UI_Reborn : UIBase
{
    public Button rebornButton, backButton;

    private bool onCancel; //是否处于界面选择状态
    private float _openOnViewTime;

    void Start()
    {
        backButton.onClick.AddListener(onCancelReborn);
        rebornButton.onClick.AddListener(onReborn);
    }

    private void onReborn()
    {
        if (!GDTAD.couldShow())
        {
            UI_Tips.ShowTips("当天次数已用完", 0);
            return;
        }
        GDTAD.ADFinishCallBack = (adComplete) =>
        {
            if (!adComplete)
                return;

            //复活
            MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
            MonoSinglton<BattleManager>.Instance.ContinueCurSceneLevel(); //继续当前关卡
        };
        // The timeout is stopped before the ad plays, so it cannot cancel mid-ad. If the ad is not
        // completed, the panel stays open with no timeout until the back button is used.
        onCancel = false;
        GDTAD.ShowReward("reborn");
    }

    private void onCancelReborn()
    {
        MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
        //记录当前boss为复活失败
        var sceneLevel = MonoSinglton<GameManager>.Instance.GetCurrentSceneLevel();
        MonoSinglton<GameManager>.Instance.GetPlayerData().failedBossLevel = sceneLevel.LevelID;
        MonoSinglton<BattleManager>.Instance.SceneBatttleFailed();
    }

    public override void OnView()
    {
        base.OnView();

        MonoSinglton<GameManager>.Instance.PauseBattle();

        // realtimeSinceStartup is not scaled by Time.timeScale, so the countdown keeps running
        // during a pause done that way.
        _openOnViewTime = Time.realtimeSinceStartup;
        onCancel = true;
    }

    public override void OnDisview()
    {
        base.OnDisview();
    }
    /// <summary>
    /// 当选择时间超过10S时 则会默认自动取消
    /// </summary>
    private void Update()
    {
        if (!onCancel)
            return;

        // For example, if the panel opened at 100.0 s, it auto-cancels on the first frame at or
        // after 110.0 s.
        if (Time.realtimeSinceStartup - _openOnViewTime >= 10)
        {
            onCancelReborn();
        }
    }
}
