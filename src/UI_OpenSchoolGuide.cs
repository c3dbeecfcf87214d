/*
 * Runs a scripted walkthrough of the school screen over the main UI, with battle paused and saving
 * off, and marks the OpenSchoolGuide condition guide finished at the end. Each step clones a real
 * control onto this overlay at the same world position and scale, points the bobbing Thumb at it,
 * and shows a hint. The clone's click then calls the game's own handler and hides the step. A
 * TimerManager delay starts the next step, so the steps always run in the order of the chain.
 * OnDisview clears the guide flag, turns saving back on and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class UI_OpenSchoolGuide : UIBase
{
    /// <summary>
    /// Pointer graphic that each step moves onto its target. It bobs in an endless tween that is
    /// killed and rebuilt at every step.
    /// </summary>
    public RectTransform Thumb;
    public RectTransform hintRect;
    public Text hintText;
    public Button schoolEnter;
    /// <summary>
    /// Found in OnView; its SchoolButton is the first control cloned.
    /// </summary>
    UI_Main ui_main;
    /// <summary>
    /// Set when the clone of the school button is tapped, and read by every later step to find the
    /// real controls to copy or point at.
    /// </summary>
    UI_SchoolMain ui_SchoolMain;
    /// <summary>
    /// One-shot latch for Update, reset in OnView, so the first disciple step is scheduled only
    /// once even though Update polls every frame.
    /// </summary>
    bool doInputNameNext;

    /// <summary>
    /// Clones made by the steps, kept so their click handlers can hide them.
    /// </summary>
    Button missionPanelButton;
    GameObject missionObj;
    RectTransform sendDisciple;
    Button missionStartButton;
    Button skipButton;
    Button getButton;
    Button confirmBtn;
    Button refreshMissionButton;
    Button backButton;

    private void Start()
    {

    }

    public override void OnView()
    {
        base.OnView();

        // Pauses battle and turns off saving for as long as the guide is shown; OnDisview turns
        // saving back on.
        MonoSinglton<GameManager>.Instance.PauseBattle();
        MonoSinglton<GameManager>.Instance.SetCanSave(false);
        ui_main = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");

        // The clone sits under this overlay rather than UI_Main. Only the clone is wired to
        // onEnterSchool, and its position and scale are copied so it covers the real button
        // exactly.
        schoolEnter = GameObject.Instantiate(ui_main.SchoolButton.gameObject, this.transform).GetComponent<Button>();
        schoolEnter.transform.position = ui_main.SchoolButton.transform.position;
        schoolEnter.transform.localScale = ui_main.SchoolButton.transform.localScale;
        schoolEnter.onClick.RemoveAllListeners();
        schoolEnter.onClick.AddListener(onEnterSchool);
        // Every step repeats this pointer sequence. DOKill(false) stops the previous loop without
        // snapping it to its end, and the Thumb is moved to the target's world position. It is
        // then shifted 70 units down in anchored space and bobs a further 10 units down and back
        // each second. Example: target at anchored y = 300 puts the Thumb at 230, swinging between
        // 230 and 220.
        Thumb.DOKill(false);
        Thumb.transform.position = schoolEnter.transform.position;
        Thumb.anchoredPosition += new Vector2(0, -70);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
        // The hint box is placed relative to the Thumb's resting spot, here 150 left and 150 below
        // it. Later steps use their own offsets.
        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(-150, -150);
        ShowHint("门派系统已开启");
        MonoSinglton<GuideManager>.Instance.SetInGuide(true);
        doInputNameNext = false;
    }
    void onEnterSchool()
    {
        // Hides the clone and pointer before opening the real school screen, so only that screen
        // can be interacted with until Update fires.
        schoolEnter.gameObject.SetActive(false);
        Thumb.gameObject.SetActive(false);
        HideHint();
        ui_SchoolMain = MonoSinglton<UIMgr>.Instance.OpenUI<UI_SchoolMain>("UI_SchoolMain");
    }

    private void Update()
    {
        // Waits until the school data says first entry is done. Then it raises this overlay to
        // last sibling so it draws above the newly opened school screen, and starts the disciple
        // steps half a second later.
        if (!MonoSinglton<GameManager>.Instance.GetAdditionData().schoolData.isFirstEnterSchool && !doInputNameNext)
        {
            this.transform.SetAsLastSibling();
            MonoSinglton<TimerManager>.Instance.ApplyTimer(0.5f, showStd);
            doInputNameNext = true;
        }
    }

    void showStd()
    {
        // The first disciple-list lookup is guarded. If anything in this block throws, the guide
        // closes itself and the school screen and is recorded as finished, so the player is not
        // left stuck on a broken step.
        try
        {
            Thumb.DOKill(false);
            Thumb.transform.position = ui_SchoolMain.GetDiscipleList()[0].transform.position;
            Thumb.anchoredPosition += new Vector2(0, -70);
            Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1).SetLoops(-1, LoopType.Yoyo);
            Thumb.gameObject.SetActive(true);
            hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(0, -125);
            ShowHint("现在你拥有一名弟子");
            // An informational step: after 3 seconds onShowStd hides it, then the next step waits
            // 0.2 seconds.
            MonoSinglton<TimerManager>.Instance.ApplyTimer(3, onShowStd);
        }
        catch
        {
            MonoSinglton<UIMgr>.Instance.CloseUI(Identity, true);
            MonoSinglton<UIMgr>.Instance.CloseUI("UI_SchoolMain", false);
            MonoSinglton<GuideManager>.Instance.FinishConditionGuide(GuideManager.ConditionGuideState.OpenSchoolGuide);
        }
    }

    void onShowStd()
    {
        Thumb.gameObject.SetActive(false);
        HideHint();
        MonoSinglton<TimerManager>.Instance.ApplyTimer(0.2f, ShowUnlockStd);
    }

    void ShowUnlockStd()
    {
        Thumb.DOKill(false);
        // Points at the Recruit_btn child of the second disciple entry. That entry must exist, and
        // unlike showStd this lookup is not guarded.
        Thumb.transform.position = ui_SchoolMain.GetDiscipleList()[1].transform.Find("Recruit_btn").position;
        Thumb.anchoredPosition += new Vector2(0, -70);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(-80, -125);
        ShowHint("招募弟子需要提升声望值，做任务可以获得声望");
        MonoSinglton<TimerManager>.Instance.ApplyTimer(3, onShowUnlockStd);
    }

    void onShowUnlockStd()
    {
        Thumb.gameObject.SetActive(false);
        HideHint();
        MonoSinglton<TimerManager>.Instance.ApplyTimer(0.2f, showTapMission);
    }

    void showTapMission()
    {
        // The mission button's clone has no hint, so the pointer alone marks it.
        missionPanelButton = GameObject.Instantiate(ui_SchoolMain.task_btn.gameObject, base.transform).GetComponent<Button>();
        missionPanelButton.transform.position = ui_SchoolMain.task_btn.transform.position;
        missionPanelButton.transform.localScale = ui_SchoolMain.task_btn.transform.localScale;
        missionPanelButton.onClick.RemoveAllListeners();
        missionPanelButton.onClick.AddListener(onTapMission);
        Thumb.DOKill(false);
        Thumb.transform.position = missionPanelButton.transform.position;
        Thumb.anchoredPosition += new Vector2(0, -70);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
    }

    void onTapMission()
    {
        Thumb.gameObject.SetActive(false);
        HideHint();
        missionPanelButton.gameObject.SetActive(false);
        // Calls the school screen's task handler directly, doing what a tap on the real button
        // would have done.
        ui_SchoolMain.OnTaskButtonDown();
        MonoSinglton<TimerManager>.Instance.ApplyTimer(0.5f, showSendMission);
    }

    void showSendMission()
    {
        // Copies the first mission entry and wires only its Dispatch_btn child. The entry stays
        // hidden in OnSendMission once used.
        missionObj = GameObject.Instantiate(ui_SchoolMain.GetMissionList()[0].gameObject, base.transform);
        missionObj.transform.position = ui_SchoolMain.GetMissionList()[0].transform.position;
        missionObj.transform.localScale = ui_SchoolMain.GetMissionList()[0].transform.localScale;
        Button btn = missionObj.transform.Find("Dispatch_btn").GetComponent<Button>();
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(OnSendMission);
        Thumb.DOKill(false);
        Thumb.transform.position = btn.transform.position;
        Thumb.anchoredPosition += new Vector2(0, -70);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(-80, -125);
        ShowHint("点击这里可以将弟子派出去做任务");
    }

    void OnSendMission()
    {
        missionObj.SetActive(false);
        // Dispatches mission slot 0, using the mission index stored in the save data for that
        // slot.
        var missionConfig = MonoSinglton<GameManager>.Instance.GetAdditionData().schoolData.eachMissionInfo[0].missionIndex;
        MonoSinglton<SchoolManager>.Instance.OnDispatchButtonDown(0, missionConfig);
        Thumb.gameObject.SetActive(false);
        HideHint();
        MonoSinglton<TimerManager>.Instance.ApplyTimer(0.5f, showSelectStd);
    }

    void showSelectStd()
    {
        // Copies the first disciple row in the choose-disciple scroll list. sizeDelta is copied
        // too so the clone matches the row's size.
        Transform item = ui_SchoolMain.chooseDisciplePanel.GetComponentInChildren<ScrollRect>().content.GetChild(0);
        sendDisciple = GameObject.Instantiate(item.gameObject, this.transform).GetComponent<RectTransform>();
        sendDisciple.position = item.position;
        sendDisciple.localScale = item.localScale;
        sendDisciple.sizeDelta = item.GetComponent<RectTransform>().sizeDelta;
        Button btn = sendDisciple.GetComponent<Button>();
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(onSelectStd);
        Thumb.DOKill(false);
        Thumb.transform.position = btn.transform.position;
        Thumb.anchoredPosition += new Vector2(0, -70);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(0, -125);
        ShowHint("点击弟子可以指派特定弟子去做任务");
    }

    void onSelectStd()
    {
        sendDisciple.gameObject.SetActive(false);
        // Fetches the real row again and passes it, not the clone, to OnDiscipleItemDown for slot
        // 0 and disciple 0.
        Transform item = ui_SchoolMain.chooseDisciplePanel.GetComponentInChildren<ScrollRect>().content.GetChild(0);
        MonoSinglton<SchoolManager>.Instance.OnDiscipleItemDown(0,0,item.gameObject) ;
        Thumb.gameObject.SetActive(false);
        HideHint();
        MonoSinglton<TimerManager>.Instance.ApplyTimer(0.5f, showNeedPower);
    }

    void showNeedPower()
    {
        // Only points at the power-requirement text inside the panel; nothing is cloned, and the
        // step moves on after 3 seconds.
        Transform item = ui_SchoolMain.chooseDisciplePanel.Find("UI_MissionItem/NeedFighting_txt").transform;
        Thumb.DOKill(false);
        Thumb.transform.position = item.position;
        Thumb.anchoredPosition += new Vector2(0, -70);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(80, -125);
        ShowHint("每个任务都有自己的战力需求，战力不够时无法出发。等级越高的弟子战力越强");
        MonoSinglton<TimerManager>.Instance.ApplyTimer(3, onShowNeedPower);
    }

    void onShowNeedPower()
    {
        Thumb.gameObject.SetActive(false);
        HideHint();
        MonoSinglton<TimerManager>.Instance.ApplyTimer(0.5f, showMissionStart);
    }

    void showMissionStart()
    {
        Button btn = ui_SchoolMain.chooseDisciplePanel.Find("UI_MissionItem/Begin_btn").GetComponent<Button>();
        missionStartButton = GameObject.Instantiate(btn.gameObject, base.transform).GetComponent<Button>();
        missionStartButton.transform.position = btn.transform.position;
        missionStartButton.transform.localScale = btn.transform.localScale;
        missionStartButton.onClick.RemoveAllListeners();
        missionStartButton.onClick.AddListener(onMissionStart);
        Thumb.DOKill(false);
        Thumb.transform.position = missionStartButton.transform.position;
        Thumb.anchoredPosition += new Vector2(0, -70);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(-80, -125);
        ShowHint("好了，现在我们开始任务吧");
    }
    void onMissionStart()
    {
        Thumb.gameObject.SetActive(false);
        HideHint();
        missionStartButton.gameObject.SetActive(false);
        // Starts the mission through the choose-disciple panel's own Begin handler.
        ui_SchoolMain.chooseDisciplePanel.GetComponent<UI_ChooseDisciple>().OnBeginButtonDown();
        MonoSinglton<TimerManager>.Instance.ApplyTimer(0.5f, showSkipMission);
    }

    void showSkipMission()
    {
        // Copies the speed-up button from mission entry 0, now that it is running.
        Button btn = ui_SchoolMain.GetMissionList()[0].transform.Find("ReduceTime_btn").GetComponent<Button>();
        skipButton = GameObject.Instantiate(btn.gameObject, base.transform).GetComponent<Button>();
        skipButton.transform.position = btn.transform.position;
        skipButton.transform.localScale = btn.transform.localScale;
        skipButton.onClick.RemoveAllListeners();
        skipButton.onClick.AddListener(onSkipMission);
        Thumb.DOKill(false);
        Thumb.transform.position = skipButton.transform.position;
        Thumb.anchoredPosition += new Vector2(0, -70);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(-80, -125);
        ShowHint("点击这里可以加快任务的进度");
    }

    void onSkipMission()
    {
        // Instead of calling the real speed-up handler, only increments watchAdCount for mission
        // slot 0 in the save data. The next step expects that entry to show its Get_btn after 0.2
        // seconds.
        MonoSinglton<GameManager>.Instance.GetAdditionData().schoolData.eachMissionInfo[0].watchAdCount++;

        HideHint();
        Thumb.gameObject.SetActive(false);
        skipButton.gameObject.SetActive(false);
        MonoSinglton<TimerManager>.Instance.ApplyTimer(0.2f, showMissionDone);
    }

    void showMissionDone()
    {
        Button btn = ui_SchoolMain.GetMissionList()[0].transform.Find("Get_btn").GetComponent<Button>();
        getButton = GameObject.Instantiate(btn.gameObject, base.transform).GetComponent<Button>();
        getButton.transform.position = btn.transform.position;
        getButton.transform.localScale = btn.transform.localScale;
        getButton.onClick.RemoveAllListeners();
        getButton.onClick.AddListener(onMissionDone);
        Thumb.DOKill(false);
        Thumb.transform.position = getButton.transform.position;
        Thumb.anchoredPosition += new Vector2(0, -70);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(-80, -125);
        ShowHint("现在任务已经完成了，来领取奖励吧");        
    }

    void onMissionDone()
    {
        // Collects the reward through the mission item's own handler. That opens the award panel
        // that onCertain points at.
        ui_SchoolMain.GetMissionList()[0].GetComponent<UI_MissionItem>().OnGetButtonDown();
        HideHint();
        Thumb.gameObject.SetActive(false);
        getButton.gameObject.SetActive(false);
        MonoSinglton<TimerManager>.Instance.ApplyTimer(0.2f, onCertain);
    }

    void onCertain()
    {
        // Copies the award panel's confirm button. Its click leads straight into
        // showMissionRefresh, which confirms and then shows the refresh step.
        Button btn = ui_SchoolMain.awardInfoPanel.transform.Find("Bg_img/Confirm_btn").GetComponent<Button>();
        confirmBtn = GameObject.Instantiate(btn.gameObject, this.transform).GetComponent<Button>();
        confirmBtn.transform.position = btn.transform.position;
        confirmBtn.transform.localScale = btn.transform.localScale;
        confirmBtn.onClick.RemoveAllListeners();
        confirmBtn.onClick.AddListener(showMissionRefresh);
        Thumb.DOKill(false);
        Thumb.transform.position = confirmBtn.transform.position;
        Thumb.anchoredPosition += new Vector2(0, -70);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
    }

    void showMissionRefresh()
    {
        confirmBtn.gameObject.SetActive(false);
        // Closes the award panel through its own confirm handler before the refresh button clone
        // is created.
        ui_SchoolMain.awardInfoPanel.GetComponent<UI_AwardInfo>().OnConfirmButtonDown();

        refreshMissionButton = GameObject.Instantiate(ui_SchoolMain.refreshMission_btn.gameObject, this.transform).GetComponent<Button>();
        refreshMissionButton.transform.position = ui_SchoolMain.refreshMission_btn.transform.position;
        refreshMissionButton.transform.localScale = ui_SchoolMain.refreshMission_btn.transform.localScale;
        refreshMissionButton.onClick.RemoveAllListeners();
        refreshMissionButton.onClick.AddListener(onMissionRefresh);
        Thumb.DOKill(false);
        Thumb.transform.position = refreshMissionButton.transform.position;
        Thumb.anchoredPosition += new Vector2(0, -70);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
        // Unlike the other steps, the hint goes 225 units above the Thumb.
        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(0, 225);
        ShowHint("当没有任务可做时可以点这里刷新任务，一个小时可以刷新一次");
    }

    void onMissionRefresh()
    {
        ui_SchoolMain.OnRefreshMissionButtonDown();
        HideHint();
        Thumb.gameObject.SetActive(false);
        MonoSinglton<TimerManager>.Instance.ApplyTimer(0.2f, onShowBack);
    }

    void onShowBack()
    {
        // The last step. The back button's clone ends the guide instead of only navigating back.
        backButton = GameObject.Instantiate(ui_SchoolMain.back_btn.gameObject, this.transform).GetComponent<Button>();
        backButton.transform.position = ui_SchoolMain.back_btn.transform.position;
        backButton.transform.localScale = ui_SchoolMain.back_btn.transform.localScale;
        backButton.onClick.RemoveAllListeners();
        backButton.onClick.AddListener(onFinish);
        Thumb.DOKill(false);
        Thumb.transform.position = backButton.transform.position;
        Thumb.anchoredPosition += new Vector2(0, -70);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
    }

    void onFinish()
    {
        // Closes this overlay and the school screen, then marks OpenSchoolGuide done with
        // GuideManager.
        MonoSinglton<UIMgr>.Instance.CloseUI(Identity, true);
        MonoSinglton<UIMgr>.Instance.CloseUI("UI_SchoolMain", false);
        MonoSinglton<GuideManager>.Instance.FinishConditionGuide(GuideManager.ConditionGuideState.OpenSchoolGuide);
    }

    public override void OnDisview()
    {
        base.OnDisview();
        // Undoes the guide flag and save lock set in OnView, then saves right away.
        MonoSinglton<GuideManager>.Instance.SetInGuide(false);
        MonoSinglton<GameManager>.Instance.SetCanSave(true);
        MonoSinglton<GameManager>.Instance.Save();
    }
    /// <summary>
    /// Shows the shared hint box with the given text. Its position is set by the caller beforehand.
    /// </summary>
    void ShowHint(string text)
    {
        hintRect.gameObject.SetActive(true);
        hintText.text = text;
    }
    void HideHint()
    {
        hintRect.gameObject.SetActive(false);
    }
}
