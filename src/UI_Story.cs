/*
 * Shows one step of a branching story as a panel with a title, text, and either two choice buttons
 * or a single end button, pausing battle while open and resuming it on close. OnView first checks
 * a story cooldown from GameManager; while it runs, the panel instead offers a rewarded ad, and a
 * completed ad clears the last show time and runs OnView again. Otherwise the player's stepId
 * picks a StoryDictionary entry, and coins are granted once per step key stored in
 * collectStoryReward. Choosing A or B moves to OnSelect, which records the unlocked step and shows
 * the outcome. Story button listeners are rebuilt on each OnView and cleared in OnDisview, so the
 * two must stay paired.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class UI_Story : UIBase
{
    public Text Title;
    public Text storyText;
    public GameObject MoneyPart;
    [Header("奖励已领取")]
    public GameObject Reward_Get;
    [Header("元宝奖励")]
    public GameObject Reward_Coin;
    public Text CoinNum;
    [Header("A选项")]
    public Button btnPlayA;
    [Header("B选项")]
    public Button btnPlayB;
    [Header("剧情完结")]
    public Button btnEnd;
    [Header("剧情树状图")]
    public Button btnStruct;
    [Header("地图按钮")]
    public Button btnMap;
    /// <summary>
    /// Story config taken in OnView from the first asset under Config/Story.
    /// </summary>
    StoryDictionary StotyDictionary;
    bool openAdPop = false;
    /// <summary>
    /// True when the current step's reward key is already collected; button handlers then skip the
    /// coin effect and reward and go straight to the outcome.
    /// </summary>
    bool RevertStory = false;

    /// <summary>
    /// Shows the coin total truncated to an int, and does nothing when no CoinNum label is
    /// assigned.
    /// </summary>
    private void RefreshCoin()
    {
        if (CoinNum != null)
            CoinNum.text = ((int)MonoSinglton<GameManager>.Instance.GetPlayerData().GetCoin()).ToString();
    }


    /// <summary>
    /// The map listener is added once here, unlike the story buttons, which are rebuilt on every
    /// OnView.
    /// </summary>
    private void Start()
    {
        btnMap.onClick.AddListener(onOpenMap);
    }
    
    private void onOpenMap()
    {
        MonoSinglton<UIMgr>.Instance.OpenUI<UI_Map>("UI_Map").ShowTitle(true);
    }

    public override void OnView()
    {
        RevertStory = false;

        RefreshCoin();
        // Old listeners are removed first so repeated calls, including the one after a finished
        // ad, don't stack handlers and run a choice twice.
        btnPlayA.onClick.RemoveAllListeners();
        btnPlayB.onClick.RemoveAllListeners();
        btnEnd.onClick.RemoveAllListeners();
        btnStruct.onClick.RemoveAllListeners();
        // LoadAll returns every StoryDictionary under Config/Story and index 0 is used, so at
        // least one asset must exist there.
        StotyDictionary = Resources.LoadAll<StoryDictionary>("Config/Story")[0];
        base.OnView();
        MonoSinglton<GameManager>.Instance.PauseBattle();

        // 剧情CD
        if (Math.Abs(MonoSinglton<GameManager>.Instance.GetStoryShowRestTime()) > 0.5f)
        {
            // Cooldown branch: a remaining time whose magnitude exceeds 0.5 counts, so values near
            // zero on either side mean no cooldown; the reward area is hidden and A/B become
            // cancel and watch-ad buttons.
            MoneyPart.SetActive(false);
            openAdPop = true;
            Title.text = "冷却中";
            storyText.text = "剧情功能冷却中, 观看广告可直接观看剧情";

            btnPlayA.gameObject.SetActive(true);
            btnPlayB.gameObject.SetActive(true);
            btnPlayA.GetComponentInChildren<Text>().text = "取消";
            btnPlayB.GetComponentInChildren<Text>().text = "去看广告";
            btnPlayA.onClick.AddListener(() =>
            {
                MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
            });
            btnPlayB.onClick.AddListener((() =>
            {
                // If no ad can be shown the press does nothing; an ad that doesn't complete leaves
                // everything unchanged.
                if (!GDTAD.couldShow()) return;
                GDTAD.ADFinishCallBack = (adComplete) =>
                {
                    if (!adComplete)
                    {
                        return;
                    }
                    // After a completed ad the last show time is set to "0" and OnView runs again,
                    // rebuilding the panel from the cooldown check onward.
                    MonoSinglton<GameManager>.Instance.GetPlayerData().lastStoryShowTime = "0";
                    OnView();
                };
                GDTAD.ShowReward("story");
            }));
            return;
        }
        
        storyText.text = "";
        // A stepId of 0 is treated as unset: it is read from the PlayerPrefs key StoryStep
        // (default 1) and the key is deleted, so that key is read only once.
        if (MonoSinglton<GameManager>.Instance.GetPlayerData().stepId == 0)
        {
            MonoSinglton<GameManager>.Instance.GetPlayerData().stepId = PlayerPrefs.GetInt("StoryStep", 1);
            PlayerPrefs.DeleteKey("StoryStep");
        }
        var stepId = MonoSinglton<GameManager>.Instance.GetPlayerData().stepId;
        // stepId is 1-based while StoryDatas is 0-based: stepId 3 reads index 2, and 0 or less
        // falls back to index 0.
        var _data = StotyDictionary.StoryDatas[stepId > 0 ? stepId - 1 : 0];
        if (_data == null)
        {
            // A null entry closes the panel through OnDisview, which also resumes battle.
            OnDisview();
            return;
        }

        // The key joins story id and step id, e.g. story 2 step 5 gives "2_5"; UI_StoryStruct
        // builds the same key to tell which steps were visited.
        var rewardStr = string.Format("{0}_{1}", StotyDictionary.StoryId, _data.stepId);
        
        MoneyPart.SetActive(true);
        // First visit shows the +reward label; a repeat hides it, shows the collected marker and
        // sets RevertStory so no coins are granted again.
        if (!MonoSinglton<GameManager>.Instance.GetPlayerData().collectStoryReward.Contains(rewardStr))
        {
            RevertStory = false;
            Reward_Get.SetActive(false);
            Reward_Coin.GetComponentInChildren<Text>(true).gameObject.SetActive(true);
            Reward_Coin.GetComponentInChildren<Text>(true).text = string.Format("+ {0}", _data.rewardNum);
        }
        else
        {
            RevertStory = true;
            Reward_Coin.GetComponentInChildren<Text>(true).gameObject.SetActive(false);
            Reward_Get.SetActive(true);
        }

        Title.text = _data.Title;
        storyText.text = _data.StoryText;
        
        // Two choice buttons are shown unless both choices end the story; only then does the
        // single end button replace them.
        if (!_data.SelA.storyEnd || !_data.SelB.storyEnd)
        {
            btnPlayA.gameObject.SetActive(true);
            btnPlayB.gameObject.SetActive(true);
            btnEnd.gameObject.SetActive(false);
            btnPlayA.onClick.AddListener(() =>
            {

                if (!RevertStory)
                {
                    // Both buttons are disabled while the coin effect plays, and the reward, save
                    // and move to OnSelect happen in its completion callback, so a second press
                    // can't start another effect mid-animation.
                    btnPlayA.interactable = false;
                    btnPlayB.interactable = false;
                    MonoSinglton<GameManager>.Instance.ShowCoinAddEffect(Reward_Coin.transform.position,
                        CoinNum.transform,
                        transform,
                        () =>
                        {
                            // The key is recorded before coins are added and data saved, so the
                            // step counts as claimed in the same save.
                            MonoSinglton<GameManager>.Instance.GetPlayerData().collectStoryReward.Add(rewardStr);
                            MonoSinglton<GameManager>.Instance.GainCoin(_data.rewardNum, "story");
                            MonoSinglton<GameManager>.Instance.Save();
                            OnSelect(_data.SelA);
                            RefreshCoin();
                            btnPlayA.interactable = true;
                            btnPlayB.interactable = true; 
                
                            Tea.onEvent("story_finish", new Dictionary<string, object>() {{"if_get_reward", true}});
                        },
                        false,
                        10);
                    return;
                }
                
                // Already claimed: straight to the outcome with no effect or coins.
                OnSelect(_data.SelA);
                Tea.onEvent("story_finish", new Dictionary<string, object>() {{"if_get_reward", false}});
            });
            // Same flow as button A, following SelB.
            btnPlayB.onClick.AddListener(() =>
            {
                if (!RevertStory)
                {
                    btnPlayA.interactable = false;
                    btnPlayB.interactable = false;
                    MonoSinglton<GameManager>.Instance.ShowCoinAddEffect(Reward_Coin.transform.position,
                        CoinNum.transform,
                        transform,
                        () =>
                        {
                            MonoSinglton<GameManager>.Instance.GetPlayerData().collectStoryReward.Add(rewardStr);
                            MonoSinglton<GameManager>.Instance.GainCoin(_data.rewardNum, "story");
                            MonoSinglton<GameManager>.Instance.Save();
                            OnSelect(_data.SelB);
                            RefreshCoin();
                            btnPlayA.interactable = true;
                            btnPlayB.interactable = true;
                            
                            Tea.onEvent("story_finish", new Dictionary<string, object>() {{"if_get_reward", true}});
                            
                        },
                        false,
                        10);
                    return;
                }
                
                OnSelect(_data.SelB);
                Tea.onEvent("story_finish", new Dictionary<string, object>() {{"if_get_reward", false}});
            });
            btnPlayA.GetComponentInChildren<Text>().text = _data.SelA.btnText;
            btnPlayB.GetComponentInChildren<Text>().text = _data.SelB.btnText;
        }
        else
        {
            // End branch: the single button claims any unclaimed reward, resets stepId to 1 so the
            // story starts over, calls SyncStoryShow and closes the panel.
            btnEnd.GetComponentInChildren<Text>(true).text = "剧情回溯";
            btnPlayA.gameObject.SetActive(false);
            btnPlayB.gameObject.SetActive(false);
            btnEnd.gameObject.SetActive(true);
            btnEnd.onClick.AddListener((() =>
            {
                if (!RevertStory)
                {
                    btnEnd.interactable = false;
                    MonoSinglton<GameManager>.Instance.ShowCoinAddEffect(Reward_Coin.transform.position,
                        CoinNum.transform,
                        transform,
                        () =>
                        {
                            btnEnd.interactable = true;
                            MonoSinglton<GameManager>.Instance.GetPlayerData().collectStoryReward.Add(rewardStr);
                            MonoSinglton<GameManager>.Instance.GainCoin(_data.rewardNum, "story");
                            MonoSinglton<GameManager>.Instance.Save();
                            RefreshCoin();
                            MonoSinglton<GameManager>.Instance.GetPlayerData().stepId = 1;
                            MonoSinglton<GameManager>.Instance.SyncStoryShow();
                            MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
                            Tea.onEvent("story_finish", new Dictionary<string, object>() {{"if_get_reward", true}});
                        },
                        false,
                        10);
                }
                else
                {
                    Tea.onEvent("story_finish", new Dictionary<string, object>() {{"if_get_reward", false}});
                    MonoSinglton<GameManager>.Instance.GetPlayerData().stepId = 1;
                    MonoSinglton<GameManager>.Instance.SyncStoryShow();
                    MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
                }
                // The daily counter is updated at press time, before the reward callback runs.
                MonoSinglton<DailyMissionManager>.Instance.UpdateMissionCounter(DailyMissionType.WaitchStory);
            }));
        }
        // Added after both branches, so during cooldown, which returns earlier, btnStruct has no
        // listener.
        btnStruct.onClick.AddListener(() =>
        {
            MonoSinglton<UIMgr>.Instance.OpenUI<UI_StoryStruct>("UI_StoryStruct");
        });
    }

    /// <summary>
    /// For a non-ending choice stepId becomes unLockId at once, so the next OnView opens that step;
    /// an ending choice leaves stepId until btnEnd is pressed, which resets it to 1.
    /// </summary>
    private void OnSelect(StoryDictionary.SelectBody body)
    {
        MoneyPart.SetActive(false);
        if (!body.storyEnd)
        {
            MonoSinglton<GameManager>.Instance.GetPlayerData().stepId = body.unLockId;
        }

        // The end button label depends on whether this choice ends the story.
        btnEnd.GetComponentInChildren<Text>(true).text = body.storyEnd ? "回溯" : "了解";
        btnPlayA.gameObject.SetActive(false);
        btnPlayB.gameObject.SetActive(false);
        storyText.text = "";
        btnEnd.gameObject.SetActive(true);
        storyText.text = body.storyResult;
        // OnView removed btnEnd's old listeners and the choice branch adds none, so this is its
        // only handler.
        btnEnd.onClick.AddListener((() =>
        {
            if (body.storyEnd)
            {
                MonoSinglton<GameManager>.Instance.GetPlayerData().stepId = 1;
            }
            MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
            MonoSinglton<GameManager>.Instance.SyncStoryShow();
            MonoSinglton<DailyMissionManager>.Instance.UpdateMissionCounter(DailyMissionType.WaitchStory);
        }));
    }
    
    /// <summary>
    /// Hides and unhooks the three story buttons and resumes battle; btnStruct keeps its listener
    /// until the next OnView clears it.
    /// </summary>
    public override void OnDisview()
    {
        MonoSinglton<GameManager>.Instance.ResumeBattle();
        btnPlayA.gameObject.SetActive(false);
        btnPlayB.gameObject.SetActive(false);
        btnEnd.gameObject.SetActive(false);
        btnPlayA.onClick.RemoveAllListeners();
        btnPlayB.onClick.RemoveAllListeners();
        btnEnd.onClick.RemoveAllListeners();
        MoneyPart.SetActive(false);
        base.OnDisview();
    }
}
