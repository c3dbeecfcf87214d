/*
 * Drives the daily-mission panel. Awake instantiates one row per configured daily mission and
 * wires the sound, music, blocking-mode and activity-reward buttons. Each OnView pauses the battle
 * and refreshes the rows, coin and material counts, switch sprites, activity bar and blocking
 * button. Rows call back into GoMission, which opens the screen for their mission type and closes
 * this panel. Mute toggles flip a flag in the fixed save data, persist it and then apply it to
 * SoundMgr. Activity rewards are read from the same save data, at 20 activity points per reward
 * button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_DailyMission : UIBase
{
    public Button backButton;
    public GameObject missionItemTemp;
    public VerticalLayoutGroup group;
    public Text ironNumText;
    public Text coinNumText;
    public Button SoundSwitch;
    public Button BgmSwitch;
    public Sprite SwitchOn;
    public Sprite SwitchOff;
    public Button blcokingButton;
    public GameObject passHint;
    /// <summary>
    /// Rows created in Awake. RefreshMissionItem re-sorts this list in place, so its order is the
    /// on-screen order and not the config order.
    /// </summary>
    public List<UI_DailyMissionInfo> ui_DailyMissionInfoList = new List<UI_DailyMissionInfo>();
    public Image activeFill;
    /// <summary>
    /// Reward button i unlocks when dailyActiveCount reaches 20*(i+1). For example, index 0 needs
    /// 20 and index 4 needs 100. Buttons from index 2 upward also drive boxImage[i-2].
    /// </summary>
    [Header("活跃度奖励")]
    public Button[] activeRewards;

    public RectTransform activeIcon;

    public UI_ActiveReward ui_ActiveReward;
    /// <summary>
    /// The box arrays are indexed by reward index minus 2, so reward 2 uses element 0.
    /// </summary>
    public Image[] boxImage;
    public Sprite[] boxOpen;
    public Sprite[] boxClose;

    public GameObject FillFrame;
    private void Awake()
    {
        // Canvas width relative to a 750-unit reference. For example, a canvas 1080 wide gives
        // 1.44, so rows get 0.95*1.44 ≈ 1.37 on x and y.
        float adjustScale = MonoSinglton<UIMgr>.Instance.canvasWidth / 750f;
        backButton.onClick.AddListener(onBack);
        // Rows follow the order of dailyMissionBaseConfigs, and each is filled with the manager's
        // current data for its type.
        for (int i = 0; i < MonoSinglton<GameConfigMgr>.Instance.gameConfig.dailyMissionBaseConfigs.Count; i++)
        {
              UI_DailyMissionInfo item =  GameObject.Instantiate(missionItemTemp, group.transform).GetComponent<UI_DailyMissionInfo>();
              ui_DailyMissionInfoList.Add(item);
              RectTransform rectTransform = item.GetComponent<RectTransform>();
              rectTransform.localScale = new Vector3(0.95f * adjustScale, 0.95f * adjustScale, 0.9f * adjustScale);
              DailyMissionData data = MonoSinglton<DailyMissionManager>.Instance.
                  GetMissionData(MonoSinglton<GameConfigMgr>.Instance.gameConfig.dailyMissionBaseConfigs[i].dailyMissionType);
              item.SetDailyMission(data);
        }
        BgmSwitch.onClick.AddListener(ChangeBgm);
        SoundSwitch.onClick.AddListener(ChangeSound);
        blcokingButton.onClick.AddListener(EnterBlock);
        for (int i = 0; i < activeRewards.Length; i++)
        {
            // Each closure needs its own copy of the loop index. Capturing i directly would make
            // every button see the final loop value.
            int index = i;
            activeRewards[i].onClick.AddListener(() =>
            {
                // Rewards already claimed today are ignored, so a second tap does nothing.
                if (MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1().dailyActiveReward.Contains(index))
                {
                    return;
                }
                
                // The popup still opens below the threshold, with canGet false. For example, index
                // 2 with 45 activity needs 60, so canGet is false.
                bool canGet = MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1().dailyActiveCount >= 20 * (index + 1);
                ui_ActiveReward.SetActiveReward(index,canGet);
                // The bar frame is hidden while the reward popup shows. OnView turns it back on
                // the next time the panel opens.
                FillFrame.SetActive(false);
            });
        }
    }

    private void onBack()
    {
        MonoSinglton<UIMgr>.Instance.CloseUI(Identity, false);
    }

    public override void OnView()
    {
        base.OnView();
        MonoSinglton<GameManager>.Instance.PauseBattle();
        RefreshMissionItem();
        RefreshCoinNum();
        ironNumText.text = MonoSinglton<GameManager>.Instance.GetAdditionData().equipMat.ToString();
        RefreshSwitchState();
        RefreshActiveCount();
        // Once today's blocking level is passed, the button is disabled and the pass hint is shown
        // in its place.
        blcokingButton.interactable = !MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1().passBlockingLevel;
        passHint.gameObject.SetActive(MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1().passBlockingLevel);
        FillFrame.SetActive(true);
    }

    public override void OnDisview()
    {
        base.OnDisview();

    }

    private void RefreshMissionItem()
    {
        foreach (var missionItem in ui_DailyMissionInfoList)
        {
            // Rows are refreshed before sorting because the sort reads each row's state, which
            // SetDailyMission sets.
            DailyMissionData data = MonoSinglton<DailyMissionManager>.Instance.GetMissionData(missionItem.dailyMissionType);
            missionItem.SetDailyMission(data);
        }

        // The sort is descending by state value, which puts claimable rows first, unfinished rows
        // next and claimed rows last. List.Sort is not stable, so rows with equal state may swap
        // order.
        ui_DailyMissionInfoList.Sort((b1, b2) =>
        {
            if (b1.state == b2.state)
            {
                return 0;
            }

            return b1.state < b2.state ? 1 : -1;
        });

        // Layout order comes from sibling index, so each row is moved to match its sorted list
        // position.
        for (int i = 0; i < ui_DailyMissionInfoList.Count; i++)
        {
            ui_DailyMissionInfoList[i].transform.SetSiblingIndex(i);
        }
        Debug.Log("RefreshMissionItem");
    }

    public void RefreshActiveCount()
    {
        // The bar is full at 100 activity, so 45 gives 0.45. Image clamps fillAmount to the 0–1
        // range, so counts above 100 still show a full bar.
        activeFill.fillAmount = MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1().dailyActiveCount / 100f;
        RefreshActiveRewards();
    }

    public void RefreshActiveRewards()
    {
        for (int i = 0; i < activeRewards.Length; i++)
        {
            // For a claimed reward, the button is disabled, its box (if any) gets the boxClose
            // sprite and the DailyCanGet marker is hidden.
            if (MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1().dailyActiveReward.Contains(i))
            {
                activeRewards[i].interactable = false;
                if (i>1)
                {
                    boxImage[i - 2].sprite = boxClose[i - 2];
                }
                activeRewards[i].transform.Find("DailyCanGet").gameObject.SetActive(false);
            }
            else
            {
                activeRewards[i].interactable = true;
                if (i > 1)
                {
                    boxImage[i - 2].sprite = boxOpen[i - 2];
                }
                // For an unclaimed reward, the marker shows only once the activity count reaches
                // that button's 20-point step.
                activeRewards[i].transform.Find("DailyCanGet").gameObject.SetActive(MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1().dailyActiveCount>=(i+1)*20);
            }
        }
    }

    public void RefreshCoinNum()
    {
        // The coin value is formatted by Utils.GetNumberString with a "0.00" pattern.
        coinNumText.text = Utils.GetNumberString(MonoSinglton<GameManager>.Instance.GetPlayerData().GetCoin(), "0.00");
    }

    private void RefreshSwitchState()
    {
        SoundSwitch.image.sprite = MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1().SoundMute ? SwitchOff : SwitchOn;
        BgmSwitch.image.sprite = MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1().BgmMute ? SwitchOff : SwitchOn;
    }
    private void ChangeSound()
    {
        // The flag is saved before it is applied to SoundMgr, then the sprites are redrawn from
        // the saved flag.
        MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1().SoundMute = !MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1().SoundMute;
        Singlton<SaveDataMgr>.Instance.SavePlayerData(MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1());
        MonoSinglton<SoundMgr>.Instance.SetSountMute(MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1().SoundMute);
        RefreshSwitchState();
    }


    private void ChangeBgm()
    {
        // Same toggle, save, apply and redraw order as ChangeSound, for background music.
        MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1().BgmMute = !MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1().BgmMute;
        Singlton<SaveDataMgr>.Instance.SavePlayerData(MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1());
        MonoSinglton<SoundMgr>.Instance.SetBgmMute(MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1().BgmMute);
        RefreshSwitchState();
    }

    private void EnterBlock()
    {
        // The check is strict: the player must have passed more than the unlock level. With an
        // unlock level of 10, a best of 10 still gets the locked popup.
        if (MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel <= 
            MonoSinglton<GameConfigMgr>.Instance.gameConfig.BlockingModeUnlockLevel)
        {
            Utils.ShowSignPopups2("通过"+ MonoSinglton<GameConfigMgr>.Instance.gameConfig.BlockingModeUnlockLevel+"关解锁格挡挑战");
            return;
        }
        
        // Blocking mode can be entered only while today's pass flag is false.
        if (MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1().passBlockingLevel)
        {
            Utils.ShowSignPopups2("今日已通关格挡挑战");
            return;
        }
        
        // This panel is closed before the blocking-mode UI is opened.
        MonoSinglton<UIMgr>.Instance.CloseUI(Identity, false);
        MonoSinglton<UIMgr>.Instance.OpenUI<UI_BlockingMode>("UI_BlockingMode");
    }

    /// <summary>
    /// Every branch ends by closing this panel. Types with no target screen only close it and
    /// return the player to what was underneath.
    /// </summary>
    public void GoMission(DailyMissionType type)
    {
        switch (type)
        {
            case DailyMissionType.Invaild:
                CloseSelf(false);
                break;
            case DailyMissionType.PassLevel:
                CloseSelf(false);
                break;
            case DailyMissionType.ClickDoubleAtk:
                MonoSinglton<UIMgr>.Instance.OpenUI<UI_AdPop>("UI_AdPop").OpenPop(UI_AdPop.ADType.DOUBLEATTACK, false);
                CloseSelf(false);
                break;
            case DailyMissionType.ClickDoubleBonus:
                MonoSinglton<UIMgr>.Instance.OpenUI<UI_AdPop>("UI_AdPop").OpenPop(UI_AdPop.ADType.DOUBLEBOUNS, false);
                CloseSelf(false);
                break;
            case DailyMissionType.WaitchStory:
                // The story path runs only when story shows remain. If the wait is under 0.5, the
                // story opens directly; otherwise the ad popup for resetting the story wait opens.
                if (MonoSinglton<GameManager>.Instance.GetPlayerData().storyShowCount>0)
                {
                    if (MonoSinglton<GameManager>.Instance.GetStoryShowRestTime()<0.5f)
                    {
                        MonoSinglton<UIMgr>.Instance.OpenUI<UI_Story>("UI_Story");
                    }
                    else
                    {
                        MonoSinglton<UIMgr>.Instance.OpenUI<UI_AdPop>("UI_AdPop").OpenPop(UI_AdPop.ADType.RESETSTORY, false);
                    }
                   
                }
                CloseSelf(false);
                break;
            case DailyMissionType.GainAcupower:
                // The acupoint UI is opened and then switched straight to the panel that matches
                // the mission.
                MonoSinglton<UIMgr>.Instance.OpenUI<UI_Acupoints>("").SelectGainPowerPanel();
                CloseSelf(false);
                break;
            case DailyMissionType.GainAcupoint:
                MonoSinglton<UIMgr>.Instance.OpenUI<UI_Acupoints>("").SelectAcuPanel();
                CloseSelf(false);
                break;
            case DailyMissionType.GainFreeBox:
                MonoSinglton<UIMgr>.Instance.OpenUI<UI_Treasure>("UI_Treasure");
                CloseSelf(false);
                break;
            case DailyMissionType.GainFreeCoin:
                MonoSinglton<UIMgr>.Instance.OpenUI<UI_Treasure>("UI_Treasure");
                CloseSelf(false);
                break;
            case DailyMissionType.PassChanllengeLevel:
                MonoSinglton<UIMgr>.Instance.OpenUI<UI_ChallengeManager>("");
                CloseSelf(false);
                break;
            case DailyMissionType.GainMaxBox:
                MonoSinglton<UIMgr>.Instance.OpenUI<UI_Treasure>("UI_Treasure");
                CloseSelf(false);
                break;
            case DailyMissionType.SendSchoolStd:
                MonoSinglton<UIMgr>.Instance.OpenUI<UI_SchoolMain>("");
                CloseSelf(false);
                break;
            case DailyMissionType.EnhanceEquipment:
                MonoSinglton<UIMgr>.Instance.OpenUI<UI_Pack>("");
                CloseSelf(false);
                break;
            case DailyMissionType.Block:
                CloseSelf(false);
                break;
            case DailyMissionType.WatchAD:
                CloseSelf(false);
                break;
            case DailyMissionType.NewSkillUpBox:
                MonoSinglton<UIMgr>.Instance.OpenUI<UI_Skills>("");
                CloseSelf(false);
                break;
            case DailyMissionType.RandomMoneyBox:
                CloseSelf(false);
                break;
            default:
                CloseSelf(false);
                break;
        }
    }

}
