/*
 * Shows a rewarded-ad popup for one of four ad-unlocked effects while the battle is paused. OnView
 * pauses the battle, wires the back button and fills the coin reward text. OpenPop then sets the
 * title, remaining time, duration label and ad-count bar for the chosen type, and starts a
 * once-per-second SecCount refresh. ShowAd plays the ad and, on completion, grants the effect and
 * advances that type's ad counter; the fifth ad also pays FiveAdCoinNum coins through
 * ShowAddCoinOrFinish. OnDisview stops the timer, clears both button listeners and resumes the
 * battle.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.ComponentModel;

public class UI_AdPop : UIBase
{
    /// <summary>
    /// Declaration order matters: RefreshAdCount skips every value declared after RESETSTORY, and
    /// ShowAd builds its reward key from the value names as written.
    /// </summary>
    public enum ADType
    {
        [Description("双倍战力")]
        DOUBLEATTACK,

        [Description("双倍收益")]
        DOUBLEBOUNS,

        [Description("剧情")]
        RESETSTORY,

        [Description("自动合成")]
        AutoMerge,
    }
    public Text title;
    public Text time;
    public Button btnAd;
    public Button Back;
    private ADType _adType;

    public RectTransform CountBg;
    public GameObject Count;

    public Transform CoinBox;
    public Text CoinNum;

    public Text CoinGetNum;
    public Text CoinGetNumDesc;

    [Header("续订提示")]
    public Text RenewTips;

    [Header("续订50%提示")]
    public Image RenewHalfImg;

    [Header("背景组件")]
    public Image BgPop;

    [Header("自动合成背景")]
    public GameObject MergeBg;
    public override void OnView()
    {
        GameManager.Instance.PauseBattle();


        base.OnView();
        Back.onClick.AddListener(() => { UIMgr.Instance.CloseUI(this.Identity, true); });

        CoinGetNum.text = $"{GameConfigMgr.Instance.gameConfig.FiveAdCoinNum}元宝";
        CoinGetNumDesc.text = $"观看5次广告即可获得{GameConfigMgr.Instance.gameConfig.FiveAdCoinNum}元宝";

    }

    /// <summary>
    /// Set by OpenPop; a renew popup shows the extra-50% notice, closes itself after ten seconds,
    /// and passes the flag to the AddHalf calls and the ad key.
    /// </summary>
    private bool isRenew;
    public void OpenPop(ADType adType, bool renew = false)
    {
        isRenew = renew;
        this._adType = adType;
        title.text = adType.ToDescription();

        RenewTips.gameObject.SetActive(renew);
        RenewHalfImg.gameObject.SetActive(renew);
        if (renew)
        {
            RenewTips.text = adType.ToDescription() + "效果即将结束, 此时续订可额外增加50%的持续效果.";
        }


        // Each case shows the remaining time of its effect and labels the ad button with the
        // duration one ad adds (from getAddStr); the story case labels it as skipping the cooldown
        // instead.
        switch (_adType)
        {
            case ADType.DOUBLEATTACK:
                float atkTime = GameManager.Instance.GetDoubleAttackRestTime();
                time.text = Utils.GetTimeString(atkTime);
                btnAd.GetComponentInChildren<Text>().text = getAddStr();
                break;
            case ADType.DOUBLEBOUNS:
                float bonusTime = GameManager.Instance.GetDoubleBonusRestTime();
                time.text = Utils.GetTimeString(bonusTime);
                btnAd.GetComponentInChildren<Text>().text = getAddStr();
                break;
            case ADType.RESETSTORY:
                float storyTime = GameManager.Instance.GetStoryShowRestTime();
                time.text = Utils.GetTimeString(storyTime);
                btnAd.GetComponentInChildren<Text>().text = "跳过冷却";
                break;

            case ADType.AutoMerge:
                float autoTime = GameManager.Instance.GetAutoMergeRestTime();
                time.text = Utils.GetTimeString(autoTime);
                btnAd.GetComponentInChildren<Text>().text = getAddStr();
                break;
        }


        
        CoinNum.text = $"{(int)GameManager.Instance.GetPlayerData().GetCoin()}";

        // Only the three counted types show the five-ad progress bar and the normal background;
        // auto merge swaps in MergeBg and gets no count bar.
        if (_adType != ADType.AutoMerge)
        {
            CountBg.gameObject.SetActive(true);
            BgPop.gameObject.SetActive(true);
            MergeBg.SetActive(false);
            RefreshAdCount();
        }
        else
        {
            CountBg.gameObject.SetActive(false);
            BgPop.gameObject.SetActive(false);
            MergeBg.SetActive(true);
        }
        
        // Started by name so OnDisview's StopCoroutine("SecCount") can stop it; Unity stops a
        // string-started coroutine only by the same string.
        StartCoroutine("SecCount");


        btnAd.onClick.AddListener(ShowAd);

        // Only renew popups get the ten-second auto close; the enumerator is kept in delayClose so
        // ShowAd can cancel it once an ad starts.
        if (!isRenew) return;
        delayClose = DelayClose();
        StartCoroutine(delayClose);
    }

    IEnumerator delayClose;
    private IEnumerator DelayClose()
    {
        yield return new WaitForSeconds(10);
        UIMgr.Instance.CloseUI(this.Identity, true);
        GameManager.Instance.ResumeBattle();
    }

    /// <summary>
    /// Builds the label for the time one ad adds: configured duration times its multiplier (cast to
    /// int, so 1.5 becomes 1), in whole hours, else whole minutes, else seconds. Example: 1800 × 2
    /// = 3600 gives 1 hour; 5400 is not whole hours, so 90 minutes; 1830 stays in seconds. Types
    /// without a case keep the 3600 default.
    /// </summary>
    private string getAddStr()
    {
        int time = 3600;
        switch (_adType)
        {
            case ADType.DOUBLEATTACK:
                time = GameConfigMgr.Instance.gameConfig.doubleAttackDuration * (int)GameManager.Instance.GetAtkDurationMulti();
                break;
            case ADType.DOUBLEBOUNS:
                time = GameConfigMgr.Instance.gameConfig.doubleMoneyDuration * (int)GameManager.Instance.GetBonusDurationMulti();
                break;

            case ADType.AutoMerge:
                time = GameConfigMgr.Instance.gameConfig.autoMergeDuration * (int)GameManager.Instance.GetAutoMergeDurationMulti();
                break;
        }

        if (time % 3600 == 0)
        {
            return $"+ {time / 3600}小时";
        }
        else if (time % 60 == 0)
        {
            return $"+ {time / 60}分钟";
        }
        else
        {
            return $"+ {time}秒";
        }

    }


    /// <summary>
    /// With no ad available it shows a tip and leaves the popup open. Otherwise a renew popup's
    /// auto close is cancelled first so it cannot close mid-ad, and the button stays disabled until
    /// the callback runs.
    /// </summary>
    void ShowAd()
    {
        if (!GDTAD.couldShow())
        {
            UI_Tips.ShowTips("", 200, 1.5f);
            return;
        }

        if(delayClose != null)
        {
            StopCoroutine(delayClose);
        }

        btnAd.interactable = false;

        var playerData = GameManager.Instance.GetPlayerData();
        // A skipped or failed ad only re-enables the button; a completed one records the ad and
        // redraws the bar before granting the effect.
        GDTAD.ADFinishCallBack = (bool adComplete) =>
                {
                    if (!adComplete)
                    {
                        btnAd.interactable = true;
                        return;
                    }

                    GameManager.Instance.SyncMainAdCount(this._adType);
                    RefreshAdCount();



                    // Read after SyncMainAdCount, so the ad just watched is included; exactly 5
                    // triggers the coin reward.
                    int adCount = GameManager.Instance.GetMainAdCount(_adType);

                    switch (_adType)
                    {
                        case ADType.DOUBLEATTACK:

                            GameManager.Instance.AddHalfDoubleAttack(isRenew);
                            DailyMissionManager.Instance.UpdateMissionCounter(DailyMissionType.ClickDoubleAtk);

                            // The counter field is zeroed once the count reaches 5, after any coin
                            // reward, before the popup closes and the battle resumes.
                            ShowAddCoinOrFinish(adCount, () =>
                            {
                                if (adCount >= 5)
                                {
                                    playerData.doubleAttackAdCount = 0;
                                }
                                UIMgr.Instance.CloseUI(this.Identity, true);
                                GameManager.Instance.ResumeBattle();
                            });


                            break;

                        case ADType.DOUBLEBOUNS:
                            GameManager.Instance.AddHalfDoubleBonus(isRenew);
                            DailyMissionManager.Instance.UpdateMissionCounter(DailyMissionType.ClickDoubleBonus);

                            ShowAddCoinOrFinish(adCount, () =>
                            {
                                if (adCount >= 5)
                                {
                                    playerData.doubleBonusAdCount = 0;
                                }
                                UIMgr.Instance.CloseUI(this.Identity, true);
                                GameManager.Instance.ResumeBattle();
                            });
                            break;

                        case ADType.RESETSTORY:
                            // Resets the stored story show time and saves at once; the finish step
                            // then opens UI_Story rather than resuming the battle.
                            GameManager.Instance.GetPlayerData().lastStoryShowTime = "0";
                            GameManager.Instance.Save();
                            ShowAddCoinOrFinish(adCount, () =>
                            {
                                if (adCount >= 5)
                                {
                                    playerData.storyAdCount = 0;
                                }
                                UIMgr.Instance.OpenUI<UI_Story>("UI_Story");
                                UIMgr.Instance.CloseUI(this.Identity, true);
                            });

                            break;

                        // Auto merge has no counter or coin step and closes straight away.
                        case ADType.AutoMerge:

                            GameManager.Instance.AddHalfAutoMerge(isRenew);

                            UIMgr.Instance.CloseUI(this.Identity, true);
                            GameManager.Instance.ResumeBattle();
                            break;
                    }

                };
        // The key is the enum name, with "_renew" appended in renew mode, e.g. DOUBLEATTACK_renew.
        GDTAD.ShowReward(this._adType.ToString() + (isRenew ? "_renew" : ""));



    }

    /// <summary>
    /// Refreshes only the remaining-time text, once per second, until OnDisview stops it.
    /// </summary>
    IEnumerator SecCount()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            switch (_adType)
            {
                case ADType.DOUBLEATTACK:
                    float atkTime = GameManager.Instance.GetDoubleAttackRestTime();
                    time.text = Utils.GetTimeString(atkTime);
                    break;
                case ADType.DOUBLEBOUNS:
                    float bonusTime = GameManager.Instance.GetDoubleBonusRestTime();
                    time.text = Utils.GetTimeString(bonusTime);
                    break;
                case ADType.RESETSTORY:
                    float storyTime = GameManager.Instance.GetStoryShowRestTime();
                    time.text = Utils.GetTimeString(storyTime);
                    break;
                case ADType.AutoMerge:
                    float autoTime = GameManager.Instance.GetAutoMergeRestTime();
                    time.text = Utils.GetTimeString(autoTime);
                    break;
            }

        }
    }

    /// <summary>
    /// Exactly 5 ads pay: a coin effect runs from CoinBox to the balance text, then the coins are
    /// granted, the balance redrawn, and finish plus a save run 0.2 s later. Any other count runs
    /// finish after 0.5 s.
    /// </summary>
    private void ShowAddCoinOrFinish(int adCount, Action finish)
    {
        if (adCount == 5)
        {
            GameManager.Instance.ShowCoinAddEffect(CoinBox.position, CoinNum.transform, this.transform,
                () =>
                {
                    GameManager.Instance.GainCoin(GameConfigMgr.Instance.gameConfig.FiveAdCoinNum, "doubleAd");
                    CoinNum.text = $"{(int)GameManager.Instance.GetPlayerData().GetCoin()}";
                    TimerManager.Instance.ApplyTimer(0.2f, () =>
                    {
                        finish?.Invoke();
                        GameManager.Instance.Save();
                    });
                }, false, 10);
        }
        else
        {
            TimerManager.Instance.ApplyTimer(0.5f, () =>
            {
                finish?.Invoke();
            });
        }
    }


    /// <summary>
    /// Sizes the filled bar to adCount / 5 of the background width, e.g. 3 ads on a 400-wide
    /// background give 240. Auto merge returns early.
    /// </summary>
    private void RefreshAdCount()
    {
        if (_adType > ADType.RESETSTORY)
        {
            return;
        }
        int adCount = GameManager.Instance.GetMainAdCount(_adType);

        float baseX = Math.Abs(CountBg.rect.size.x);


        Count.GetComponent<RectTransform>().sizeDelta =
            new Vector2((float)adCount / 5 * baseX, Count.GetComponent<RectTransform>().sizeDelta.y);

    }

    /// <summary>
    /// Stops the countdown, drops both button listeners and resumes the battle paused in OnView.
    /// </summary>
    public override void OnDisview()
    {
        StopCoroutine("SecCount");
        base.OnDisview();
        Back.onClick.RemoveAllListeners();
        btnAd.onClick.RemoveAllListeners();

        GameManager.Instance.ResumeBattle();
    }

}
