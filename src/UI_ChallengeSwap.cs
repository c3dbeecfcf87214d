/*
 * Runs the idle ("挂机") reward panel for the current challenge map. The player picks a duration
 * tier and starts an idle session through ChallengeSwapManager. While the session runs, Update
 * shows the remaining time. When it finishes, the get button opens SwapPop, where the reward is
 * claimed either normally or doubled after a rewarded ad. RefreshState derives State and which
 * controls are visible from ChallengeSwapManager, and it is called after every transition.
 * Claiming grants iron material and blueprints, opens UI_SwapResult, and sends an "afk_reward_get"
 * analytics event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_ChallengeSwap : MonoBehaviour
{
    //锁定显示
    public GameObject LockIcon;
    public RectTransform swapFunc; //主要挂机功能
    public RectTransform RewardRect;//奖励显示
    public RectTransform TimeSelRect; //时间选择
    public RectTransform SwapBtnRect;//挂机按钮
    public RectTransform RestTimeRect;//挂机剩余时间
    public RectTransform GetBtnRect;//挂机领取按钮

    public Text swapRestTimeText; //挂机剩余时间
    [Header("时间档位选择按钮")]
    public UnityEngine.UI.Button[] timeSelBtns; //时间档位选择按钮

    public Button GetButton;
    public Button SwapButton;
    public Text IronCount;

    /// <summary>
    /// Index of the selected tier in timeSelBtns.
    /// </summary>
    public int timeSelIndex;

    /// <summary>
    /// Mirrors the manager's session phase; Update only polls while this is Doing.
    /// </summary>
    public State state = State.None;

    public GameObject SwapPop;//获得界面
    public Button getButton;
    public Button doubleButton;

    public Sprite selSprite;
    public Sprite unselSprite;
    public Button challengeButton;
    public Text title;

    public enum State
    {
        None,
        Doing,
        Done,
    }

    public void SelTimeSwitch(int index)
    {
        // Resets the old button's sprite before the index changes. An index outside timeSelBtns
        // throws.
        timeSelBtns[timeSelIndex].image.sprite = unselSprite;
        timeSelIndex = index;
        IronCount.text = ("x" + Singlton<ChallengeSwapManager>.Instance.GetDropIconCount(timeSelIndex));
        timeSelBtns[timeSelIndex].image.sprite = selSprite;
    }

    void Awake()
    {
        for (int i = 0; i < timeSelBtns.Length; i++)
        {
            // Copies the loop variable so each lambda captures its own index. Without the copy,
            // every button would share i and pass timeSelBtns.Length.
            int index = i;
            timeSelBtns[i].onClick.AddListener(() => SelTimeSwitch(index));
        }

        SwapButton.onClick.AddListener(onSwap);

        // GetButton only opens the popup; getButton (lowercase) performs the normal claim.
        GetButton.onClick.AddListener(onFinish);
        getButton.onClick.AddListener(onGet);
        doubleButton.onClick.AddListener(onDoubleGet);
        challengeButton.onClick.AddListener(() => MonoSinglton<UIMgr>.Instance.FindUI<UI_ChallengeManager>("UI_ChallengeManager").BindChallenge());
    }

    public void onSwap()
    {
        Singlton<ChallengeSwapManager>.Instance.BeginSwap(timeSelIndex);
        RefreshState();
    }

    void onFinish()
    {
        SwapPop.gameObject.SetActive(true);
    }

    public void onGet()
    {
        SwapPop.gameObject.SetActive(false);
        // EndSwap returns the base amounts, and the grants below are applied here in the UI.
        ChallengeSwapManager.SwapResult result = Singlton<ChallengeSwapManager>.Instance.EndSwap();
        MonoSinglton<GameManager>.Instance.GainEquipMat(result.IronCount);
        if (result.printCount > 0)
        {
            Singlton<BlueprintManager>.Instance.GainBlueprint(result.equipmentTpye, result.qualityLevel,
                result.printCount);
        }

        RefreshState();
        // false tells the result screen to show the base amounts without doubling.
        MonoSinglton<UIMgr>.Instance.OpenUI<UI_SwapResult>("UI_SwapResult").SetSwapResult(result, false);
        int[] mapIndex = getCurMapIndex();
        string eventName = "afk_reward_get";
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("challage_map_level", mapIndex[0]);
        dictionary.Add("challage_stage_level", mapIndex[1]);
        dictionary.Add("challage_level", string.Format("{0}-{1}", mapIndex[0], mapIndex[1]));
        dictionary.Add("afk_time", result.totalTime);
        dictionary.Add("if_double_reward", false);
        dictionary.Add("amount_afk_frozen", result.IronCount);
        dictionary.Add("afk_page_type", result.equipmentTpye.ToString() + "-" + result.qualityLevel.ToString());
        Tea.onEvent(eventName, dictionary);
    }

    public void onDoubleGet()
    {
        if (!GDTAD.couldShow())
        {
            UI_Tips.ShowTips("冷却中请稍后再试", hintTime: 1.5f);
            return;
        }

        // The callback is set before ShowReward, and the reward is granted only if the ad
        // completes.
        GDTAD.ADFinishCallBack = (adComplete) =>
        {
            if (!adComplete)
            {
                return;
            }

            SwapPop.gameObject.SetActive(false);
            ChallengeSwapManager.SwapResult result = Singlton<ChallengeSwapManager>.Instance.EndSwap();
            // Grants twice the iron and blueprints, while the analytics below still log the base
            // IronCount.
            MonoSinglton<GameManager>.Instance.GainEquipMat(2 * result.IronCount);
            if (result.printCount > 0)
            {
                Singlton<BlueprintManager>.Instance.GainBlueprint(result.equipmentTpye, result.qualityLevel,
                    2 * result.printCount);
            }

            RefreshState();
            // true makes UI_SwapResult double the numbers it displays, since result holds base
            // amounts.
            MonoSinglton<UIMgr>.Instance.OpenUI<UI_SwapResult>("UI_SwapResult").SetSwapResult(result, true);
            int[] mapIndex = getCurMapIndex();
            string eventName = "afk_reward_get";
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("challage_map_level", mapIndex[0]);
            dictionary.Add("challage_stage_level", mapIndex[1]);
            dictionary.Add("challage_level", string.Format("{0}-{1}", mapIndex[0], mapIndex[1]));
            dictionary.Add("afk_time", result.totalTime);
            dictionary.Add("if_double_reward", true);
            dictionary.Add("amount_afk_frozen", result.IronCount);
            dictionary.Add("afk_page_type", result.equipmentTpye.ToString() + "-" + result.qualityLevel.ToString());
            Tea.onEvent(eventName, dictionary);
        };

        GDTAD.ShowReward("challenge_swap_double");
    }

    public void RefreshState()
    {
        var ui_challenge = MonoSinglton<UIMgr>.Instance.FindUI<UI_ChallengeManager>("UI_ChallengeManager");
        // CurMapIndex from the challenge manager indexes ChallengeDatas to get the title.
        ChallengeData challengeData = MonoSinglton<GameConfigMgr>.Instance.ChallengeDatas[ui_challenge.CurMapIndex];
        title.text = challengeData.mapName;
        SwapPop.SetActive(false);
        // When the session is locked, only the locked visuals are applied and State is left
        // unchanged.
        SetLock(!Singlton<ChallengeSwapManager>.Instance.isUnlockSwap);
        if (Singlton<ChallengeSwapManager>.Instance.isUnlockSwap)
        {
            if (Singlton<ChallengeSwapManager>.Instance.IsInSwap())
            {
                if (Singlton<ChallengeSwapManager>.Instance.IsSwapDone())
                {
                    state = State.Done;
                    TimeSelRect.gameObject.SetActive(false);
                    SwapBtnRect.gameObject.SetActive(false);
                    SwapButton.interactable = true;
                    SwapButton.GetComponentInChildren<Text>().text = "挂机";
                    RestTimeRect.gameObject.SetActive(false);
                    GetBtnRect.gameObject.SetActive(true);
                    swapRestTimeText.gameObject.SetActive(false);
                    // During and after a session, the tier shown is the saved
                    // challengeSwapDuration rather than the local selection.
                    SelTimeSwitch(MonoSinglton<GameManager>.Instance.GetAdditionData().challengeSwapDuration);
                }
                else
                {
                    state = State.Doing;
                    TimeSelRect.gameObject.SetActive(false);
                    SwapBtnRect.gameObject.SetActive(true);
                    SwapButton.interactable = false;
                    SwapButton.GetComponentInChildren<Text>().text = "挂机中";
                    swapRestTimeText.gameObject.SetActive(true);
                    RestTimeRect.gameObject.SetActive(true);
                    GetBtnRect.gameObject.SetActive(false);
                    SelTimeSwitch(MonoSinglton<GameManager>.Instance.GetAdditionData().challengeSwapDuration);
                }
            }
            else
            {
                state = State.None;
                TimeSelRect.gameObject.SetActive(true);
                SwapBtnRect.gameObject.SetActive(true);
                SwapButton.interactable = true;
                RestTimeRect.gameObject.SetActive(false);
                GetBtnRect.gameObject.SetActive(false);
                // Reselects the current tier to refresh its sprite and drop count.
                SelTimeSwitch(timeSelIndex);
                swapRestTimeText.gameObject.SetActive(false);
            }
        }
    }

    public Sprite normalSprite;
    public Sprite lockSprite;

    public void SetLock(bool isLock)
    {
        LockIcon.SetActive(isLock);
        RewardRect.gameObject.SetActive(!isLock);
        TimeSelRect.gameObject.SetActive(!isLock);
        swapRestTimeText.gameObject.SetActive(!isLock);
        SwapButton.image.sprite = isLock ? lockSprite : normalSprite;
        // Disabling the Button component makes it ignore clicks while locked.
        SwapButton.enabled = !isLock;
    }

    void Update()
    {
        if (Singlton<ChallengeSwapManager>.Instance.isUnlockSwap)
        {
            if (state == State.Doing)
            {
                if (Singlton<ChallengeSwapManager>.Instance.IsInSwap())
                {
                    if (Singlton<ChallengeSwapManager>.Instance.IsSwapDone())
                    {
                        // RefreshState moves state to Done, so polling stops after this frame.
                        RefreshState();
                    }
                    else
                    {
                        swapRestTimeText.text =
                            Utils.GetTimeString(Singlton<ChallengeSwapManager>.Instance.GetSwapResteTime());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Derives the player's challenge position as {map, stage} for analytics. Each challengeResult
    /// entry of at least 6 advances the map index, provided a next map exists and the player's
    /// level has unlocked it. stageIndex ends up holding the value of the last entry. Example: with
    /// results {6, 3, 0} and three unlocked maps, the first entry moves the map to 1, the others do
    /// not advance it, and the method returns {1, 0}. Any exception returns {0, 0}.
    /// </summary>
    public int[] getCurMapIndex()
    {
        try
        {
            int mapIndex = 0;
            int stageIndex = 0;
            foreach (int one in MonoSinglton<GameManager>.Instance.GetAdditionData().challengeResult)
            {
                if (one >= 6 && mapIndex < MonoSinglton<GameConfigMgr>.Instance.ChallengeDatas.Count - 1 &&
                    MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel >=
                    MonoSinglton<GameConfigMgr>.Instance.ChallengeDatas[mapIndex + 1].unlockLevel)
                {
                    mapIndex++;
                }

                stageIndex = one;
            }

            return new[] { mapIndex, stageIndex };
        }
        catch (System.Exception e)
        {
            return new[] { 0, 0 };
        }
    }
}
