/*
 * Shows one daily-mission row. SetDailyMission rebuilds the whole row from a DailyMissionData
 * record, setting the title, icon, progress text, reward text and button. The button can claim the
 * reward, navigate to the mission, or be disabled as locked or unfinished. The data's state value
 * 1 means claimable and 2 means claimed; it is mapped onto State, which UI_DailyMission sorts on.
 * Claiming plays an effect first, and only its callback grants the reward and refreshes this row
 * and the parent panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_DailyMissionInfo : MonoBehaviour
{
    /// <summary>
    /// Values are 0, 1 and 2 in declaration order, and the parent sorts descending, so CanGet rows
    /// rise to the top.
    /// </summary>
    public enum State
    {
        Got,
        Unfinish,
        CanGet
    }
    
    
    public Button GetButton;
    public Text ProgressText;
    public Text MissionDesText;
    public DailyMissionType dailyMissionType;
    public bool missionFinished = false;
    public Sprite canGetSprite;
    public Sprite cantGetSprite;
    public GameObject onGetBg;

    public Text activeRewardCount;
    public Text missionTitle;
    public Image missionIcon;

    public State state = State.Unfinish;
    void Start()
    {
        
    }

    /// <summary>
    /// Routes through the open UI_DailyMission found by UIMgr, which picks the target screen and
    /// closes the panel.
    /// </summary>
    private void GoMission()
    {
        MonoSinglton<UIMgr>.Instance.FindUI<UI_DailyMission>("").GoMission(dailyMissionType);
    }

    public void SetDailyMission(DailyMissionData dmd)
    {
        // This method runs on every refresh and after each claim. Clearing the listeners stops
        // them stacking up across calls.
        GetButton.onClick.RemoveAllListeners();
        // A previous call may have disabled or hidden the button, so both are reset before the
        // branches decide again.
        GetButton.interactable = true;
        GetButton.gameObject.SetActive(true);
        dailyMissionType = dmd.dailyMissionType;
        
        GameConfig.DailyMissionBaseConfig config =
            MonoSinglton<GameConfigMgr>.Instance.gameConfig.FindDailyMissionBase(dmd.dailyMissionType);

        missionTitle.text = config.MissionTitle;
        missionIcon.sprite = config.MissionIcon;
        
        // The description is followed by progress, for example " (2/5)" for 2 of 5 completions.
        MissionDesText.text = MonoSinglton<DailyMissionManager>.Instance.GetMissionDes(dailyMissionType) +
                              $" ({dmd.completeCounter+ "/" + MonoSinglton<DailyMissionManager>.Instance.GetMissionCompleteCount(dailyMissionType)})";
        missionFinished = dmd.state == 1;
        GetButton.GetComponentInChildren<Text>().text = missionFinished ? "领取" : "前往";
        GetButton.image.sprite = missionFinished ? canGetSprite : cantGetSprite;
        if (missionFinished)
        {
            GetButton.onClick.AddListener(onGet);
            
        }else
        {
            // These types have no screen to send the player to, so the unfinished button is
            // labelled unfinished and disabled.
            switch (dailyMissionType)
            {
                case DailyMissionType.Invaild:
                case DailyMissionType.Block:
                case DailyMissionType.WatchAD:
                case DailyMissionType.NewSkillUpBox:
                case DailyMissionType.RandomMoneyBox:
                case DailyMissionType.Max:
                    GetButton.GetComponentInChildren<Text>().text = "未完成";
                    GetButton.interactable = false;
                    break;
                // The next three types are gated by level. The button works only when the best
                // passed level is at least the matching unlock level; otherwise it is labelled
                // locked and disabled.
                case DailyMissionType.SendSchoolStd:
                    if (MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel >=
                        MonoSinglton<GameConfigMgr>.Instance.gameConfig.unlockSchoolLevel)
                    {
                        GetButton.onClick.AddListener(GoMission);
                    }
                    else
                    {
                        GetButton.GetComponentInChildren<Text>().text = "未解锁";
                        GetButton.interactable = false;
                    }
                    break;
                case DailyMissionType.PassChanllengeLevel:
                    if (MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel >=
                        MonoSinglton<GameConfigMgr>.Instance.gameConfig.unlockChallengeLevel)
                    {
                        GetButton.onClick.AddListener(GoMission);
                    }
                    else
                    {
                        GetButton.GetComponentInChildren<Text>().text = "未解锁";
                        GetButton.interactable = false;
                    }
                    break;
                case DailyMissionType.EnhanceEquipment:
                    if (MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel >=
                        MonoSinglton<GameConfigMgr>.Instance.gameConfig.unlockEquipLevel)
                    {
                        GetButton.onClick.AddListener(GoMission);
                    }
                    else
                    {
                        GetButton.GetComponentInChildren<Text>().text = "未解锁";
                        GetButton.interactable = false;
                    }
                    break;
                case DailyMissionType.GainMaxBox:
                default:
                    GetButton.onClick.AddListener(GoMission);
                    break;
            }
        }
        
        // The claimed background is cleared first so that only data state 2 turns it back on.
        onGetBg.SetActive(false);
        state = missionFinished ? State.CanGet : State.Unfinish;
        // State 2 overrides the claimable or unfinished result above: the button is hidden and the
        // claimed background shown.
        if (dmd.state == 2)
        {
            state = State.Got;
            GetButton.gameObject.SetActive(false);
            onGetBg.SetActive(true);
        }
        // The activity points this mission gives are read from dailyMissionTable by mission type.
        activeRewardCount.text ="+"+ MonoSinglton<GameConfigMgr>.Instance.dailyMissionTable.dailyMissionConfigs[dailyMissionType].activeReward;
    }

    private void onGet()
    {
        if (missionFinished)
        {
            UI_DailyMission ui = MonoSinglton<UIMgr>.Instance.FindUI<UI_DailyMission>("UI_DailyMission");
            // The effect flies from the button to the parent's activity icon. The reward is
            // granted only in the completion callback, after which this row is rebuilt and the
            // coin and activity displays are refreshed.
            MonoSinglton<GameManager>.Instance.ShowActiveEffect(GetButton.transform.position, ui.activeIcon.transform, ui.transform, () =>
             {
                 MonoSinglton<DailyMissionManager>.Instance.GetDailyMissionReward(dailyMissionType);
                 SetDailyMission(MonoSinglton<DailyMissionManager>.Instance.GetMissionData(dailyMissionType));
                 ui.RefreshCoinNum();
                 ui.RefreshActiveCount();
             }, 10);
            // The button is disabled at once so further taps cannot start another claim while the
            // effect plays.
            GetButton.interactable = false;
        }
        else
        {
            Utils.ShowSignPopups("还未完成该任务");
        }
    }

    
}
