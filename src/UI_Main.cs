/*
 * Runs the main battle screen: it builds the skill storage and equipped-skill panels, wires every
 * bottom and side button, and starts the battle in Start. After that, Update polls GameManager,
 * GameConfigMgr, BattleManager and UIMgr each frame. From that polling it refreshes money, level
 * and power text, health bars, red points, lock icons and timed guides, and it forwards unscaled
 * frame time to the two skill panels. Many effects and popups fire only while UIMgr.TopUI is this
 * screen, and some are queued in flags until it is. Other systems call in through public methods
 * to show damage and heal numbers, results, level fades, new-skill popups and the level-up box.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;
using UnityEngine.SceneManagement;
using LitJson;

/// <summary>
/// A single MonoBehaviour screen that shares state with the GameManager and BattleManager
/// singletons. Most of its fields are inspector references. The private counters and flags below
/// carry state between Update frames.
/// </summary>
public class UI_Main : UIBase
{
    public Vector2 HealthBarOffset = new Vector2(0f, 180f);
    public float HealthBarSpeed = 2f;

    [Header("UI合成动画时间")]
    public float mergeAnimaTime = 1f;

    public RectTransform moveItemPanel;
    public RectTransform FloatNumberTextPanel;

    public Button LvButton;
    public Button BuySkillButton;

    public Text statusText;
    public Text buyLevelText;
    public Text buyCostText;

    /// <summary>
    /// Buy level last written to buyLevelText and buyCostText. It starts at 0, so the first Update
    /// fills both texts unless the saved buy level is also 0.
    /// </summary>
    int curBuyLevel;

    [Header("画布宽度比")]
    public float widthRatio = 1f;

    public Text moneytext;
    public Text sceenLevelText;

    public Image pcHealthBar;
    public Image pcHealthBarFill;
    public Image aiHealthBar;
    public Image aiHealthBarFill;

    public HorizontalLayoutGroup equipSkillGroup;
    public GridLayoutGroup storageSkillGroup;
    public UI_Skill uiSkillTemp;
    public UI_Box uiBoxTemp;

    public UI_Equipement ui_Equipement;
    public UI_Shortage ui_Shortage;

    public RectTransform gameSceneOverlay;

    [Header("按钮")]

    [Header("装备按钮")]
    public Button PackButton;

    [Header("挑战按钮")]
    public Button ChallengeButton;

    [Header("挑战模式锁")]
    public GameObject ChallengeButtonLock;

    [Header("剧情按钮")]
    public Button MissionButton;

    [Header("门派按钮")]
    public Button SchoolButton;

    [Header("经脉按钮")]
    public Button AcupointsButton;

    public Button ShopButton;

    public Button SkillButton;

    public Button AutoMergeButton;
    public Button DoubleAttackButton;
    public Button DoubleBonusButton;

    [Header("技能升级箭头")]
    public GameObject skillUpArrow;

    [Header("时间显示")]
    public Text AutoMergeText;
    public Text DoubleAttackText;
    public Text DoubleBonusText;

    public GameObject StoryIntervalText;

    /// <summary>
    /// Skill ids waiting for the new-skill popup. Being a stack, the most recently added id is
    /// shown first.
    /// </summary>
    private Stack<string> newSkillShowTasks = new Stack<string>();

    [Header("剧情模式可以进行提示")]
    public GameObject StoryTips;

    public UI_FadeText WinFade;
    public UI_FadeText LoseFade;

    public UI_FadeText LevelFade;

    public Button WinButton;

    public Image overlayMask;

    [Header("浮动数字模版")]
    public GameObject floatNumberText;

    [Header("浮动数字高度偏移")]
    public float FloatTextHeightOffset;

    public Color damageColor;

    public Color damageOutline;

    public Color HealColor;

    public Color HealOutline;

    /// <summary>
    /// Hidden float-number objects ready for reuse. ShowFloatText pops from it and RecyleFloatText
    /// pushes back, so the number of instances only grows to the most shown at once.
    /// </summary>
    public Stack<GameObject> showTextPool = new Stack<GameObject>();

    public RectTransform BottomButtonLayout;

    private RectTransform[] layoutRects;

    public Sprite UnlockShortageSprite;
    public Sprite lockShortageSprite;

    public UI_LevelBar uiLevelBar;

    [Header("垃圾桶")]
    public Image TrashCan;

    [Header("购买提示")]
    public Text BuyHint;
    public Text BuyEnoughHint;
    public float buyHintShowTime;

    /// <summary>
    /// Losses counted by ShowResult on this instance. Wins do not reset it; only reaching 3 does.
    /// </summary>
    private int DeathCount = 0;

    /// <summary>
    /// DOKill stops any fade already running, so repeated presses restart the hint at full alpha
    /// instead of stacking tweens. The object stays active at alpha 0 after the fade.
    /// </summary>
    public void ShowBuyHint()
    {
        BuyHint.gameObject.SetActive(true);
        BuyHint.DOKill();
        Color startColor = BuyHint.color;
        BuyHint.color = new Color(startColor.r, startColor.g, startColor.b, 1f);
        BuyHint.DOColor(new Color(startColor.r, startColor.g, startColor.b, 0f), buyHintShowTime);
    }

    /// <summary>
    /// Same restart-and-fade pattern as ShowBuyHint, used when the storage is full and auto-merge
    /// time has run out.
    /// </summary>
    public void ShowBuyEnoughHint()
    {
        BuyEnoughHint.gameObject.SetActive(true);
        BuyEnoughHint.DOKill();
        Color startColor = BuyEnoughHint.color;
        BuyEnoughHint.color = new Color(startColor.r, startColor.g, startColor.b, 1f);
        BuyEnoughHint.DOColor(new Color(startColor.r, startColor.g, startColor.b, 0f), buyHintShowTime);
    }

    /// <summary>
    /// Setup order matters: acupoints, storage and equipment panels are built first, because
    /// InitPlayerStatus reads the equip groups from ui_Equipement and Reborn then starts from that
    /// status. Listeners are added once here and never removed.
    /// </summary>
    void Start()
    {
        BattleManager.Instance.playerCtl.cAcupoint.InitCAcupoionts(MonoSinglton<GameManager>.Instance.GetAdditionData().playerAcupoints);

        // The storage panel gets its layout group and host before InitShortage, which fills it
        // from the saved player skills.
        ui_Shortage = new UI_Shortage();
        ui_Shortage.content = storageSkillGroup;
        ui_Shortage.HostUI = this;
        ui_Shortage.InitShortage(MonoSinglton<GameManager>.Instance.GetPlayerData().playerSkills);

        ui_Equipement = new UI_Equipement();
        ui_Equipement.content = equipSkillGroup;
        ui_Equipement.HostUI = this;
        ui_Equipement.InitEquip(MonoSinglton<GameManager>.Instance.GetPlayerData().equipSkills);

        HideBar();

        BuySkillButton.onClick.AddListener(BuySkill);

        MissionButton.onClick.AddListener(OpenPlot);
        AcupointsButton.onClick.AddListener(OpenAcupoint);
        PackButton.onClick.AddListener(GoPack);

        ChallengeButton.onClick.AddListener(OpenChallenge);

        SchoolButton.onClick.AddListener(OpenSchool);

        SkillButton.onClick.AddListener(() => { MonoSinglton<UIMgr>.Instance.OpenUI<UI_Skills>("UI_Skills"); });
        ShopButton.onClick.AddListener(() => { MonoSinglton<UIMgr>.Instance.OpenUI<UI_Treasure>("UI_Treasure"); });

        // Only acts once the auto-merge time has nearly run out (under 0.5 s). It then shows a
        // rewarded ad if one is ready, else a short tip. The ad callback unmutes music, resumes
        // the battle, restarts storage auto-merge and syncs the merge state.
        AutoMergeButton.onClick.AddListener(() =>
        {
            if (MonoSinglton<GameManager>.Instance.GetAutoMergeRestTime() < 0.5f)
            {
                if (!GDTAD.couldShow())
                {
                    UI_Tips.ShowTips("广告加载中，请稍后再试", 0, 1.5f, false);
                    return;
                }
                GDTAD.ADFinishCallBack = (bool adComplete) =>
                {
                    MonoSinglton<SoundMgr>.Instance.SetBgmMute(false);

                    MonoSinglton<GameManager>.Instance.ResumeBattle();
                    ui_Shortage.AutoMerge(true);
                    MonoSinglton<GameManager>.Instance.SyncAutoMerge();
                };
                GDTAD.ShowReward("AutoMerge");
            }
        }
        );
        DoubleAttackButton.onClick.AddListener(() => { MonoSinglton<UIMgr>.Instance.OpenUI<UI_AdPop>("UI_AdPop").OpenPop(UI_AdPop.ADType.DOUBLEATTACK); }
        );
        DoubleBonusButton.onClick.AddListener(() => { MonoSinglton<UIMgr>.Instance.OpenUI<UI_AdPop>("UI_AdPop").OpenPop(UI_AdPop.ADType.DOUBLEBOUNS); }
        );

        RefrencePowerButton.onClick.AddListener(ShowReferencePower);

        // All three skill groups report index changes to RefreshAllGroupSkill, so both panels
        // redraw the matching skills.
        MonoSinglton<GameManager>.Instance.GetSkillGroup(SkillGroupData.GroupType.A).AddGroupIndexCB(RefreshAllGroupSkill);
        MonoSinglton<GameManager>.Instance.GetSkillGroup(SkillGroupData.GroupType.B).AddGroupIndexCB(RefreshAllGroupSkill);
        MonoSinglton<GameManager>.Instance.GetSkillGroup(SkillGroupData.GroupType.C).AddGroupIndexCB(RefreshAllGroupSkill);

        BattleManager.Instance.playerCtl.cEquipment.InitCEquipment(MonoSinglton<GameManager>.Instance.GetAdditionData().newUsedEquipments);
        BattleManager.Instance.playerCtl.InitPlayerStatus(new List<EquipGroup>(ui_Equipement.GetEquipGroup().Values));
        BattleManager.Instance.playerCtl.Status.Reborn();

        // With the guide enabled, the battle starts here only when CheckGuideState returns false.
        // Otherwise BeginBattle is not called from Start.
        if (MonoSinglton<GameConfigMgr>.Instance.gameConfig.isOpenGuide)
        {
            if (!MonoSinglton<GuideManager>.Instance.CheckGuideState())
            {
                BeginBattle();
            }
        }
        else
        {
            BeginBattle();
        }

        MonoSinglton<GameManager>.Instance.CheckOfflineMoney();

        SchoolHelper.OnSchoolChange();

        RandomMoneyButton.onClick.AddListener(() => { MonoSinglton<UIMgr>.Instance.OpenUI<UI_RandomMoney>("UI_RandomMoney").setAppearType("random"); });

        MonoSinglton<DailyMissionManager>.Instance.CheckAllMissions();
        DailyMissionButton.onClick.AddListener(() =>
        {
            if (DailyMissionButton.transform.Find("lock").gameObject.activeSelf)
            {
                Utils.ShowSignPopups2(string.Format("每日任务在通过{0}关后解锁", MonoSinglton<GameConfigMgr>.Instance.gameConfig.unlockDailyMissionLevel - 1));
            }
            else
            {
                MonoSinglton<UIMgr>.Instance.OpenUI<UI_DailyMission>("UI_DailyMission");
            }
        });
        // The block mask panel gets a button at runtime. Clicking it shows a popup only while the
        // highest passed level is below 25, and the panel starts hidden until Update enables it on
        // boss levels.
        BlockButton.onClick.AddListener(onBlock);
        BlockMaskPanel.gameObject.AddComponent<UI_DontAnimaButton>();
        BlockMaskPanel.gameObject.AddComponent<Button>().onClick.AddListener(() =>
        {
            if (MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel < 25)
            {
                Utils.ShowSignPopups2("与强敌战斗时无法修炼武功");
            }
        });
        BlockMaskPanel.gameObject.SetActive(false);

        // Both condition guides depend on the failedAt20Level save flag. The second one also needs
        // double attack to have no time left.
        if (MonoSinglton<GameManager>.Instance.GetPlayerData().failedBossLevel == 20 && MonoSinglton<GameManager>.Instance.GetCurrentSceneLevel().LevelID == 19 && MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1().failedAt20Level)
        {
            MonoSinglton<GuideManager>.Instance.StartConditionGuide(GuideManager.ConditionGuideState.NewBossFailedGuide);
        }

        if (MonoSinglton<GameManager>.Instance.GetCurrentSceneLevel().LevelID == 20 && MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1().failedAt20Level && MonoSinglton<GameManager>.Instance.GetDoubleAttackRestTime() == 0)
        {
            MonoSinglton<GuideManager>.Instance.StartConditionGuide(GuideManager.ConditionGuideState.IncaseDoubleAtkGuide);
        }

        // The new-skill cooldown starts from the config default. ChangeSkillUpCD later moves it up
        // or down.
        newSkillUpCD = MonoSinglton<GameConfigMgr>.Instance.gameConfig.DefaultNewSkillUpCD;

        CheckEquipMeetLvUp();

        // Seeding _lastBuyLevel with the saved buy level keeps CheckBuyLevelEffect from playing
        // the level-up effect on load.
        _lastBuyLevel = MonoSinglton<GameManager>.Instance.GetPlayerData().buyLevel;
    }

    /// <summary>
    /// The lock child of the button decides the outcome, and RefreshButtonUnlock sets it. The popup
    /// text shows the unlock level minus one, which is the level that must be passed.
    /// </summary>
    private void GoPack()
    {
        if (PackButton.transform.Find("lock").gameObject.activeSelf)
        {
            Utils.ShowSignPopups2(string.Format("装备功能在通过{0}关后解锁", MonoSinglton<GameConfigMgr>.Instance.gameConfig.unlockEquipLevel - 1));
        }
        else
        {
            MonoSinglton<UIMgr>.Instance.OpenUI<UI_Pack>("UI_Pack");
        }
    }

    private void RefreshAllGroupSkill(SkillGroupData.GroupType type, int index)
    {
        ui_Equipement.RefreshGroupSkill(type, index);
        ui_Shortage.RefreshGroupSkill(type, index);
    }

    /// <summary>
    /// Any game mode other than ShowMode and SceneLevelMode starts nothing here.
    /// </summary>
    private void BeginBattle()
    {
        if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.ShowMode)
        {
            MonoSinglton<GameManager>.Instance.BeginShowBattle();
        }
        else if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.SceneLevelMode)
        {
            MonoSinglton<GameManager>.Instance.BeginSceneLevelBattle();
        }
    }

    /// <summary>
    /// Resize runs only on the first view, but button locks are rechecked each time the screen is
    /// shown.
    /// </summary>
    public override void OnView()
    {
        base.OnView();
        Resize();
        RefreshButtonUnlock();
    }

    /// <summary>
    /// Set by the first Resize so the scaling below is applied once. Applying it again would shrink
    /// the buttons and their x positions again.
    /// </summary>
    bool hasResize = false;

    /// <summary>
    /// The 510 and 100 are subtracted from the canvas width, and the rest is split into five gaps
    /// shared by both skill layouts. Example: width 750 gives (750 - 610) / 5 = 28. The bottom
    /// buttons are scaled only when the canvas is narrower than 750. At width 675 the ratio is 0.9,
    /// so each child is scaled to 0.9 and its x position multiplied by 0.9, while y stays the same.
    /// </summary>
    void Resize()
    {
        if (hasResize) return;
        hasResize = true;
        float space = (MonoSinglton<UIMgr>.Instance.canvasWidth - 510 - 100) / 5f;
        equipSkillGroup.spacing = space;

        storageSkillGroup.spacing = new Vector2(space, 15);
        widthRatio = MonoSinglton<UIMgr>.Instance.canvasWidth / 750f;
        if (widthRatio < 1f)
        {
            layoutRects = new RectTransform[BottomButtonLayout.childCount];
            for (int i = 0; i < BottomButtonLayout.childCount; i++)
            {
                layoutRects[i] = BottomButtonLayout.GetChild(i).GetComponent<RectTransform>();
                layoutRects[i].localScale = new Vector3(widthRatio, widthRatio, 1);
                Vector2 pos = layoutRects[i].anchoredPosition;
                layoutRects[i].anchoredPosition = new Vector2(pos.x * widthRatio, pos.y);
            }
        }
    }

    /// <summary>
    /// Fades the mask in over 0.3 s, waits 3 s on a timer, fades it out, and only then runs CB.
    /// SetUpdate(true) lets both fades run independent of Time.timeScale.
    /// </summary>
    public void ShowOverlay(Action CB)
    {
        overlayMask.DOColor(new Color(overlayMask.color.r, overlayMask.color.r, overlayMask.color.r, 1f), 0.3f).SetLoops(1, LoopType.Yoyo).SetUpdate(true);
        MonoSinglton<TimerManager>.Instance.ApplyTimer(3f, () =>
        {
            overlayMask.DOColor(new Color(overlayMask.color.r, overlayMask.color.r, overlayMask.color.r, 0f), 0.3f).SetLoops(1, LoopType.Yoyo).SetUpdate(true).OnComplete(() =>
            {
                CB();
            });
        }, true);
    }

    public override void OnDisview()
    {
        base.OnDisview();
    }

    /// <summary>
    /// Resets both the target and the shown fill, so the enemy bar jumps to full instead of sliding
    /// up from the last enemy's value.
    /// </summary>
    public void ResetEnemyHealthBar()
    {
        aiTargetFill = 1f;
        aiHealthBarFill.fillAmount = 1;
        aiHealthBar.gameObject.SetActive(true);
    }

    /// <summary>
    /// Snaps both bars to full and places the player bar at its root-bone screen position plus the
    /// offset. UpdateHealthBar smooths from there only while showBar is true.
    /// </summary>
    public void ShowBar()
    {
        pcTargetFill = 1f;
        pcHealthBarFill.fillAmount = 1;
        aiTargetFill = 1f;
        aiHealthBarFill.fillAmount = 1;
        pcHealthBar.rectTransform.anchoredPosition = Utils.GetRootboneScreenPosition(BattleManager.Instance.playerCtl) + HealthBarOffset;
        pcHealthBar.gameObject.SetActive(true);
        aiHealthBar.gameObject.SetActive(true);
        showBar = true;
    }

    public void HideBar()
    {
        pcHealthBar.gameObject.SetActive(false);
        aiHealthBar.gameObject.SetActive(false);
        showBar = false;
    }

    /// <summary>
    /// Gates UpdateHealthBar. Only ShowBar sets it and HideBar clears it.
    /// </summary>
    bool showBar = false;

    /// <summary>
    /// Polls shared game state each frame. Text, bars and panel updates come first, then checks
    /// that may open popups or guides.
    /// </summary>
    void Update()
    {
        sceenLevelText.text = string.Format("第{0}关", MonoSinglton<GameManager>.Instance.GetPlayerData().currentSceneLevel);
        UpdateStatus();
        UpdateHealthBar();
        if (!MonoSinglton<GameConfigMgr>.Instance.gameConfig.ShowMode)
        {
            moneytext.text = Utils.GetNumberString(MonoSinglton<GameManager>.Instance.GetPlayerData().GetMoney(), "0.00");
        }

        // Texts are rebuilt only when the buy level changes. The cost shown is the buy cost for
        // the current buy level.
        if (curBuyLevel != MonoSinglton<GameManager>.Instance.GetPlayerData().buyLevel)
        {
            curBuyLevel = MonoSinglton<GameManager>.Instance.GetPlayerData().buyLevel;
            buyLevelText.text = string.Format("内力：{0}级", MonoSinglton<GameManager>.Instance.GetPlayerData().buyLevel);
            var costData = MonoSinglton<GameConfigMgr>.Instance.FindBuyData(curBuyLevel);
            buyCostText.text = Utils.GetNumberString(costData.BuyCost, "0");
        }

        // Frame time comes from the real clock, so the skill panels and timer texts keep advancing
        // while Time.timeScale is 0. Since _lastUpdateTime starts at 0, the first frame passes the
        // whole time since startup.
        float heap = Time.realtimeSinceStartup - _lastUpdateTime;
        _lastUpdateTime = Time.realtimeSinceStartup;
        ui_Equipement.Update(heap);
        ui_Shortage.Update(heap);

        UpdateTimeText(heap);
        skillUpArrow.SetActive(MonoSinglton<GameManager>.Instance.GetPlayerData().haveItemLevelUp);
        AcupointRedPoint.SetActive(CheckAcupointRed());
        CheckNewSkillHint();
        CheckEffect();
        CheckShowNewSkill();
        CheckTrashCanGuide();

        if (MonoSinglton<GameManager>.Instance.ShowEQGuide)
        {
            MonoSinglton<GuideManager>.Instance.StartConditionGuide(GuideManager.ConditionGuideState.OpenBlueprintGuide);
        }
        // The challenge lock shows when the player has not passed the unlock level, or when the
        // battle is not a group battle.
        ChallengeButtonLock.SetActive(MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel < MonoSinglton<GameConfigMgr>.Instance.gameConfig.unlockChallengeLevel || !BattleManager.Instance.isUnderGroupBattle);
        ShopRedpoint.SetActive(CheckTreasureRed());

        CheckShowReborn();
        CheckReferencePower();
        PackRedPoint.SetActive(MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel >= MonoSinglton<GameConfigMgr>.Instance.gameConfig.unlockEquipLevel && (MonoSinglton<GameManager>.Instance.GetAdditionData().showSkinRed || equipMeetLvUp));

        // The challenge guide flagged by CheckSystemOpenGuide waits until the lock is off and this
        // screen is on top, and it fires once.
        if (showChallengeOpenGuide && !ChallengeButtonLock.activeSelf && MonoSinglton<UIMgr>.Instance.TopUI is UI_Main)
        {
            showChallengeOpenGuide = false;
            MonoSinglton<GuideManager>.Instance.StartConditionGuide(GuideManager.ConditionGuideState.OpenChallengeGuide);
        }

        if (MonoSinglton<GameManager>.Instance.hasRandomMoney)
        {
            RandomMoneyRect.gameObject.SetActive(true);
            RandomMoneyRestTimeText.text = Utils.GetTimeString(MonoSinglton<GameManager>.Instance.GetRandomMoneyRestTime());
        }
        else
        {
            RandomMoneyRect.gameObject.SetActive(false);
        }

        CheckLvUpBox();

        DailyMissionRedpoint.SetActive(MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel >= MonoSinglton<GameConfigMgr>.Instance.gameConfig.unlockDailyMissionLevel && MonoSinglton<DailyMissionManager>.Instance.hasFinishedMission);

        // On boss levels the block panel and button appear once the blocking unlock level is
        // passed. They are only switched while the panel is inactive, so a visible panel is left
        // alone. On other levels the panel is hidden, but the block button is not touched.
        if (MonoSinglton<GameManager>.Instance.GetCurrentSceneLevel().isBossLevel)
        {
            if (!BlockMaskPanel.gameObject.activeSelf)
            {
                BlockMaskPanel.gameObject.SetActive(MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel >= MonoSinglton<GameConfigMgr>.Instance.gameConfig.BlockingFunctionUnlockLevel);
                BlockButton.gameObject.SetActive(MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel >= MonoSinglton<GameConfigMgr>.Instance.gameConfig.BlockingFunctionUnlockLevel);
            }
        }
        else
        {
            BlockMaskPanel.gameObject.SetActive(false);
        }
        CheckBlockCD();

        CheckBuyLevelEffect();
    }

    /// <summary>
    /// Duplicate ids are skipped only when the stack already has entries. With an empty stack there
    /// is nothing to match, so the id is pushed directly.
    /// </summary>
    public void AddNewSkillShow(string showSkill)
    {
        if (newSkillShowTasks.Count > 0)
        {
            if (!newSkillShowTasks.Contains(showSkill))
            {
                newSkillShowTasks.Push(showSkill);
                Debug.Log("Push New Skill = " + showSkill);
            }
        }
        else
        {
            newSkillShowTasks.Push(showSkill);
        }
    }

    /// <summary>
    /// Opens at most one popup per frame, and only while this screen is on top. Remaining ids wait
    /// for later frames.
    /// </summary>
    void CheckShowNewSkill()
    {
        if (MonoSinglton<UIMgr>.Instance.TopUI is UI_Main && newSkillShowTasks.Count > 0)
        {
            string showSkill = newSkillShowTasks.Pop();
            MonoSinglton<UIMgr>.Instance.OpenUI<UI_NewSkill>("UI_NewSkill").SetNewSkill(showSkill);
        }
    }

    /// <summary>
    /// Accumulates frame time and refreshes every 0.5 s. Subtracting 0.5 instead of zeroing keeps
    /// the remainder. Example: 0.48 + 0.05 = 0.53 triggers a refresh and leaves 0.03.
    /// </summary>
    void UpdateTimeText(float heap)
    {
        _updateTimeTimer += heap;
        if (_updateTimeTimer >= 0.5f)
        {
            _updateTimeTimer -= 0.5f;
            float restAutoMergeTime = MonoSinglton<GameManager>.Instance.GetAutoMergeRestTime();
            AutoMergeText.text = Utils.GetTimeString(restAutoMergeTime);

            float restDoubleAttackTime = MonoSinglton<GameManager>.Instance.GetDoubleAttackRestTime();
            DoubleAttackText.text = Utils.GetTimeString(restDoubleAttackTime);

            float restDoubleBonusTime = MonoSinglton<GameManager>.Instance.GetDoubleBonusRestTime();
            DoubleBonusText.text = Utils.GetTimeString(restDoubleBonusTime);

            float restStoryShowCD = MonoSinglton<GameManager>.Instance.GetStoryShowRestTime();
            // The story cooldown text shows while the cooldown is over 0.5 s or no story count is
            // left. The tip shows only when story is unlocked, the cooldown is done and count
            // remains, so the two never show together.
            StoryIntervalText.SetActive(Math.Abs(restStoryShowCD) > 0.5f || MonoSinglton<GameManager>.Instance.GetPlayerData().storyShowCount == 0);
            StoryTips.SetActive(MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel >= MonoSinglton<GameConfigMgr>.Instance.gameConfig.unlockPlotLevel && Math.Abs(restStoryShowCD) < 0.5f && MonoSinglton<GameManager>.Instance.GetPlayerData().storyShowCount > 0);

            if (StoryTips.activeInHierarchy)
            {
                StoryTips.GetComponentInChildren<Text>().text = string.Format("{0}", MonoSinglton<GameManager>.Instance.GetPlayerData().storyShowCount);
            }
            if (StoryIntervalText.activeInHierarchy)
            {
                StoryIntervalText.GetComponentInChildren<Text>().text = MonoSinglton<GameManager>.Instance.GetPlayerData().storyShowCount == 0 ? "今日已达上限" : Utils.GetTimeString(restStoryShowCD);
            }
        }
    }

    /// <summary>
    /// Without a target enemy only the enemy bar is hidden, and the player bar is left as it is.
    /// Positions move half the remaining distance each frame.
    /// </summary>
    void UpdateHealthBar()
    {
        if (BattleManager.Instance.currentTargetEnemy == null)
        {
            aiHealthBar.gameObject.SetActive(false);
            return;
        }
        CStatus pcStatus = BattleManager.Instance.playerCtl.Status;
        CStatus aiStatus = BattleManager.Instance.currentTargetEnemy.Status;
        if (showBar)
        {
            if(!pcStatus.isDead)
            {
                pcHealthBar.rectTransform.anchoredPosition = Vector2.Lerp(pcHealthBar.rectTransform.anchoredPosition, Utils.GetRootboneScreenPosition(BattleManager.Instance.playerCtl) + HealthBarOffset, 0.5f);
                // The 0.001 added to max health avoids dividing by zero. Example: 50 of 100 gives
                // about 0.49999, then Clamp01.
                pcTargetFill = (float)Utils.Clamp01(pcStatus.GetCurrentHealth() / (pcStatus.GetHealth() + 0.001));
            }else
            {
                pcHealthBar.gameObject.SetActive(false);
            }
            if(!aiStatus.isDead)
            {
                aiHealthBar.rectTransform.anchoredPosition = Vector2.Lerp(aiHealthBar.rectTransform.anchoredPosition, Utils.GetRootboneScreenPosition(BattleManager.Instance.currentTargetEnemy) + HealthBarOffset, 0.5f);
                aiTargetFill = (float)Utils.Clamp01(aiStatus.GetCurrentHealth() / (aiStatus.GetHealth() + 0.001));
            }else
            {
                aiHealthBar.gameObject.SetActive(false);
            }

            // The fill moves HealthBarSpeed times deltaTime of the gap each frame. With speed 2 at
            // 60 fps that is about 3.3% of the remaining gap, so the drain eases out.
            aiHealthBarFill.fillAmount = Mathf.Lerp(aiHealthBarFill.fillAmount, aiTargetFill, HealthBarSpeed * Time.deltaTime);
            pcHealthBarFill.fillAmount = Mathf.Lerp(pcHealthBarFill.fillAmount, pcTargetFill, HealthBarSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// Fill fractions from 0 to 1 that the bars ease toward. ShowBar and ResetEnemyHealthBar snap
    /// them to 1.
    /// </summary>
    float pcTargetFill;
    float aiTargetFill;

    /// <summary>
    /// With free slots the purchase goes to the first empty slot. When storage is full, a buy only
    /// happens while auto-merge time remains and no merge task or merge animation is running. It
    /// then upgrades the lowest-level skill in place. If auto-merge time has run out, the
    /// enough-hint is shown instead.
    /// </summary>
    void BuySkill()
    {
        if (ui_Shortage.isFull)
        {
            if (MonoSinglton<GameManager>.Instance.GetAutoMergeRestTime() > 0f)
            {
                if (ui_Shortage.autoMergeTasks.Count == 0 && !MonoSinglton<GameManager>.Instance.inAutoMergingAnima)
                {
                    int minLevel = int.MaxValue;
                    int slotIndex = 0;
                    UI_Skill minUiSkill = null;
                    // A strict less-than keeps the first slot among equal lowest levels. Example:
                    // levels 3, 2, 2 choose slot 1.
                    for (int i = 0; i < ui_Shortage.SlotCount; i++)
                    {
                        UI_Skill item = ui_Shortage.shortageSkills[i];
                        if (item.Level < minLevel)
                        {
                            minUiSkill = item;
                            minLevel = item.Level;
                            slotIndex = i;
                        }
                    }

                    BuyConfigTable.BuyConfigData mData = MonoSinglton<GameConfigMgr>.Instance.FindBuyData(minLevel);

                    double cost = mData.BuyCost;
                    // The cost is the buy price at the lowest level found. If CostMoney fails,
                    // only the buy hint is shown.
                    if (MonoSinglton<GameManager>.Instance.CostMoney(cost))
                    {
                        // Auto-merge is paused while the slot is replaced with a skill of the same
                        // group one level higher. The show animation's callback turns it back on.
                        // Each such upgrade adds one to newSkillUpCounter, which CheckNewSkillUp
                        // compares with the config count.
                        ui_Shortage.AutoMerge(false);
                        ui_Shortage.RemoveFromShortage(slotIndex);
                        SkillGroupData.GroupType groupType = minUiSkill.groupType;
                        minUiSkill.DestoryUISkill();
                        ui_Shortage.AddToShortage(slotIndex, MonoSinglton<GameManager>.Instance.GetSkillGroup(groupType), minLevel + 1);
                        ui_Shortage.shortageSkills[slotIndex].PlayShowAnima(() => { ui_Shortage.AutoMerge(true); });
                        newSkillUpCounter++;
                    }
                    else
                    {
                        ShowBuyHint();
                    }
                }
            }
            else
            {
                ShowBuyEnoughHint();
            }
        }
        else
        {
            // -1 means no empty slot, and then nothing happens. In ShowMode a level-1 group A
            // skill is added directly and storage is saved; otherwise GameManager.BuySkill fills
            // the slot. The show animation plays only if the slot ended up filled.
            int slotIndex = ui_Shortage.GetFirstEmptySlot();
            if (slotIndex != -1)
            {
                inBuyCD = true;
                if (MonoSinglton<GameConfigMgr>.Instance.gameConfig.ShowMode)
                {
                    ui_Shortage.AddToShortage(slotIndex, MonoSinglton<GameManager>.Instance.GetSkillGroup(SkillGroupData.GroupType.A), 1);
                    MonoSinglton<GameManager>.Instance.SaveShortageData(ui_Shortage.ToSaveData());
                }
                else
                {
                    MonoSinglton<GameManager>.Instance.BuySkill(slotIndex);
                }
                if(!ui_Shortage.isSlotEmpty(slotIndex))
                    ui_Shortage.shortageSkills[slotIndex].PlayShowAnima(null);
            }
        }
    }

    /// <summary>
    /// Reports the battle end first, then plays the win or lose fade. A win advances to the next
    /// level only when nextLevel is true, and a loss replays the last level after the fade.
    /// </summary>
    public void ShowResult(bool win, bool nextLevel = true, bool clickBoss = false)
    {
        BlockHelper.setChallengeInfo(0, MonoSinglton<GameManager>.Instance.GetPlayerData().currentSceneLevel);
        Tea.SendBattleEnd(win, clickBoss);

        if (win)
        {
            if (nextLevel)
            {
                WinFade.ShowAndAutoHide(0.5f, 1f, BattleManager.Instance.ChangeNextLevel);
            }else
            {
                WinFade.ShowAndAutoHide(0.5f, 1f, null);
            }
            Umeng.GA.FinishLevel(string.Format("level_{0}", MonoSinglton<GameManager>.Instance.GetPlayerData().currentSceneLevel));
        }
        else
        {
            DeathCount++;

            LoseFade.ShowAndAutoHide(0.5f, 1f, BattleManager.Instance.RebattleLastLevel);
            Umeng.GA.FailLevel(string.Format("level_{0}", MonoSinglton<GameManager>.Instance.GetPlayerData().currentSceneLevel));
        }
        GDTAD.sendCounter(win, nextLevel);

        // Every third loss opens the death popup one second later and restarts the count.
        if (DeathCount >= 3)
        {
            DeathCount = 0;
            MonoSinglton<TimerManager>.Instance.ApplyTimer(1f, () =>
            {
                MonoSinglton<UIMgr>.Instance.OpenUI<UI_DeathPop>("UI_DeathPop");
            }, true);
        }
    }

    /// <summary>
    /// Toggles the level bar and the top and bottom frames together, for example to clear the
    /// screen.
    /// </summary>
    public void HideUI(bool isHide)
    {
        uiLevelBar.gameObject.SetActive(!isHide);
        FreamUpRect.gameObject.SetActive(!isHide);
        StatusBgRect.gameObject.SetActive(!isHide);
    }

    [Header("Top UI")]
    public RectTransform FreamUpRect;

    [Header("Bottom UI")]
    public RectTransform StatusBgRect;
    /// <summary>
    /// Battle power seen on the previous UpdateStatus. A rise above it restarts the power-up
    /// effect.
    /// </summary>
    double _lastTargePower = 0;

    /// <summary>
    /// Shown power chases the real power. UpdateStatus moves curDisplayPower toward
    /// targetDisplayPower.
    /// </summary>
    public double targetDisplayPower = 0;
    public double curDisplayPower = 0;
    bool isShowSkillHintAnima = false;

    [Header("使用中技能特效")]
    public RectTransform[] UsingSlotEffects;
    bool playingEquipEffect = false;

    /// <summary>
    /// Runs only while this screen is on top and in scene-level mode. When another UI is on top,
    /// the power-up effect is hidden and nothing else is updated.
    /// </summary>
    void UpdateStatus()
    {
        if (!(MonoSinglton<UIMgr>.Instance.TopUI is UI_Main))
        {
            if (BattlePowerUpEffect.activeSelf)
            {
                BattlePowerUpEffect.SetActive(false);
            }
            return;
        }

        if (MonoSinglton<GameManager>.Instance.gameMode != GameManager.GameMode.SceneLevelMode) return;

        if (BattleManager.Instance.playerCtl.Status.doubleMultiRate > 1f)
        {
            MultiRateText.transform.parent.gameObject.SetActive(true);
            MultiRateText.text = "X" + BattleManager.Instance.playerCtl.Status.doubleMultiRate;
        }
        else
        {
            MultiRateText.transform.parent.gameObject.SetActive(false);
        }

        targetDisplayPower = BattleManager.Instance.playerCtl.Status.battlePower;
        if (targetDisplayPower > _lastTargePower)
        {
            // Turning the effect off then on restarts it whenever power rises.
            BattlePowerUpEffect.SetActive(false);
            BattlePowerUpEffect.SetActive(MonoSinglton<UIMgr>.Instance.TopUI is UI_Main);
        }
        _lastTargePower = targetDisplayPower;

        // Eases the shown power 20% of the way toward the target each frame until it is within
        // 0.001% of the target. Example: 1000 toward 2000 shows 1200, then 1360. Once close
        // enough, no new text is written and the power-up effect is hidden.
        if (Math.Abs(curDisplayPower - targetDisplayPower) > 0.00001 * targetDisplayPower)
        {
            curDisplayPower = Utils.Lerp(curDisplayPower, targetDisplayPower, 0.2f);
            if (BattleManager.Instance.playerCtl.Status.battlePower > 10000)
            {
                int floatIndex = 0;
                // FormatNumber scales the number and returns a unit index through the ref. After
                // the decrement, an index of -1 means no unit suffix and any other value picks
                // from the config moneyUnit list.
                double curNumber = Utils.FormatNumber(curDisplayPower, ref floatIndex);
                floatIndex--;
                string floatUnit = floatIndex >= 0 ? MonoSinglton<GameConfigMgr>.Instance.gameConfig.moneyUnit[floatIndex] : "";
                statusText.text = "战斗力：" + Utils.RoundNumberString(curNumber) + floatUnit;
            }
            else
            {
                statusText.text = "战斗力：" + Utils.GetNumberString(curDisplayPower, "0");
            }
        }
        else
        {
            if (BattlePowerUpEffect.activeSelf)
            {
                BattlePowerUpEffect.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Above 10000 the number is formatted with two decimals. A trailing .00 is stripped, a minus
    /// sign is prepended, a critical prefix is added, and blocking appends a 25% marker. Critical
    /// hits use the larger effect font and a 0.7 s float, others 0.5 s.
    /// </summary>
    public void ShowDamage(double damage, CControler controler, bool isCritical, bool isBlocking = false)
    {
        string damageText;
        if (damage > 10000)
        {
            damageText = Utils.GetNumberString(damage, "0.00");
        }
        else
        {
            damageText = Utils.GetNumberString(damage, "0");
        }
        damageText = damageText.Replace(".00", "");
        damageText = "-" + damageText;
        damageText = (isCritical ? "暴击" : "") + damageText;
        damageText = isBlocking ? damageText + " -25%" : damageText;
        GameConfig mGameConfig = MonoSinglton<GameConfigMgr>.Instance.gameConfig;
        ShowFloatText(damageText, controler, damageColor, damageOutline, isCritical ? mGameConfig.FloatEffectFontSize : mGameConfig.FloatNormalFontSize, isCritical, isCritical ? 0.7f : 0.5f, isBlocking);
    }

    /// <summary>
    /// Same number formatting as ShowDamage with a plus sign, using a fixed size of 25, no critical
    /// styling and a 0.5 s float.
    /// </summary>
    public void ShowHeal(double heal, CControler controler)
    {
        string healText;
        if (heal > 10000)
        {
            healText = Utils.GetNumberString(heal, "0.00");
        }
        else
        {
            healText = Utils.GetNumberString(heal, "0");
        }
        healText = "+" + healText.Replace(".00", "");
        ShowFloatText(healText, controler, HealColor, HealOutline, 25, false, 0.5f, false);
    }

    /// <summary>
    /// A null controller shows nothing. Each text floats 100 units up over the given duration and
    /// then returns to the pool. Blocked hits also start the blocking-success guide until that
    /// guide is marked finished.
    /// </summary>
    public void ShowFloatText(string text, CControler controler, Color textColor, Color outLineColor, int fontSize = 25, bool isCritical = false, float duration = 0.5f, bool isBlocking = false)
    {
        if (controler == null) return;

        Text floatText = null;
        // Pooled objects keep their last font, color and position, so every property is reset
        // below before the object is shown.
        if (showTextPool.Count > 0)
        {
            floatText = showTextPool.Pop().GetComponent<Text>();
        }
        else
        {
            floatText = Instantiate(floatNumberText, FloatNumberTextPanel).GetComponent<Text>();
        }
        floatText.fontSize = fontSize;
        floatText.color = textColor;
        floatText.GetComponent<Outline>().effectColor = outLineColor;
        floatText.text = text;
        Vector2 screenPos = Utils.GetRootboneScreenPosition(controler);
        floatText.rectTransform.anchoredPosition = screenPos + Vector2.up * FloatTextHeightOffset;
        floatText.transform.DOLocalMove(floatText.rectTransform.localPosition + Vector3.up * 100f, duration).OnComplete(() =>
        {
            RecyleFloatText(floatText);
        });
        floatText.gameObject.SetActive(true);

        if (isBlocking && !MonoSinglton<GuideManager>.Instance.isFinishConditionGuide(GuideManager.ConditionGuideState.BlockingSucceedGuide))
        {
            MonoSinglton<GuideManager>.Instance.StartConditionGuide(GuideManager.ConditionGuideState.BlockingSucceedGuide);
        }

        floatText.GetComponent<ReboundEffect>().isCriticalStrike = isCritical;
    }

    /// <summary>
    /// Hiding before pushing keeps every pooled object inactive until ShowFloatText activates it
    /// again.
    /// </summary>
    void RecyleFloatText(Text obj)
    {
        obj.gameObject.SetActive(false);
        showTextPool.Push(obj.gameObject);
    }

    /// <summary>
    /// Shows the level number and hands onFinish to the fade, which calls it after its show and
    /// hide timing.
    /// </summary>
    public void ShowLevelFade(int levelId, Action onFinish)
    {
        LevelFade.SetText(string.Format("第{0}关", levelId));
        LevelFade.ShowAndAutoHide(0.5f, 1f, onFinish);
    }

    /// <summary>
    /// Does nothing when the guide is off or outside scene-level mode, so buttons keep their scene
    /// setup in those cases. The hard-coded thresholds compare against the highest passed level.
    /// Example: at 11, the skill and auto-merge buttons show but the shop does not.
    /// </summary>
    public void RefreshButtonUnlock()
    {
        if (!MonoSinglton<GameConfigMgr>.Instance.gameConfig.isOpenGuide) return;
        if (MonoSinglton<GameManager>.Instance.gameMode != GameManager.GameMode.SceneLevelMode) return;

        int maxPassLevel = MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel;
        SkillButton.gameObject.SetActive(maxPassLevel > 10);
        ShopButton.gameObject.SetActive(maxPassLevel > 13);
        AutoMergeButton.gameObject.SetActive(maxPassLevel > 10);

        bool showDoubleButtons = maxPassLevel >= 19;
        DoubleAttackButton.gameObject.SetActive(showDoubleButtons);
        DoubleBonusButton.gameObject.SetActive(showDoubleButtons);

        // Buying is disabled up to level 3. After that it is disabled only on a boss level once
        // blocking is unlocked, when the block panel takes over.
        if (maxPassLevel <= 3)
        {
            BuySkillButton.interactable = false;
        }
        else
        {
            BuySkillButton.interactable = !(MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel >= MonoSinglton<GameConfigMgr>.Instance.gameConfig.BlockingFunctionUnlockLevel
                && MonoSinglton<GameManager>.Instance.GetCurrentSceneLevel().isBossLevel);
        }
        TrashCan.gameObject.SetActive(maxPassLevel > 3);

        GameConfig mGameConfig = MonoSinglton<GameConfigMgr>.Instance.gameConfig;
        // Each feature has a show level for the button and a separate unlock level for its lock
        // child. The click handlers read that lock child to choose between a popup and opening the
        // feature.
        MissionButton.transform.Find("lock").gameObject.SetActive(maxPassLevel < mGameConfig.unlockPlotLevel);
        AcupointsButton.gameObject.SetActive(maxPassLevel >= mGameConfig.showAcupointLevel);
        AcupointsButton.transform.Find("lock").gameObject.SetActive(maxPassLevel < mGameConfig.unlockAcupointLevel);
        PackButton.gameObject.SetActive(maxPassLevel >= mGameConfig.showEquipLevel);
        PackButton.transform.Find("lock").gameObject.SetActive(maxPassLevel < mGameConfig.unlockEquipLevel);
        ChallengeButton.gameObject.SetActive(maxPassLevel >= mGameConfig.showChallengeLevel);
        ChallengeButton.transform.Find("lock").gameObject.SetActive(maxPassLevel < mGameConfig.unlockChallengeLevel);
        SchoolButton.gameObject.SetActive(maxPassLevel >= mGameConfig.showSchoolLevel);
        SchoolButton.transform.Find("lock").gameObject.SetActive(maxPassLevel < mGameConfig.unlockSchoolLevel);
        DailyMissionButton.gameObject.SetActive(maxPassLevel >= mGameConfig.showDailyMissionLevel);
        DailyMissionButton.transform.Find("lock").gameObject.SetActive(maxPassLevel < mGameConfig.unlockDailyMissionLevel);

        CheckSystemOpenGuide();
    }

    [Header("新武功提示")]
    public RectTransform newSkillHint;

    /// <summary>
    /// Polled each frame. The show and hide methods guard with isShowSkillHintAnima, so repeated
    /// calls do no extra work.
    /// </summary>
    public void CheckNewSkillHint()
    {
        if (MonoSinglton<GameManager>.Instance.GetPlayerData().newSkillHint.Count > 0)
        {
            ShowNewSkillHint();
        }
        else
        {
            HideNewSkillHint();
        }
    }

    public void ShowNewSkillHint()
    {
        if (isShowSkillHintAnima) return;
        newSkillHint.gameObject.SetActive(true);
        isShowSkillHintAnima = true;
        NewSkillHintAnima();
    }

    /// <summary>
    /// Self-repeating loop: wait one second, play a 0.3 s squash and stretch, then call itself from
    /// OnComplete. Clearing isShowSkillHintAnima ends it at the next check.
    /// </summary>
    void NewSkillHintAnima()
    {
        if (isShowSkillHintAnima)
        {
            MonoSinglton<TimerManager>.Instance.ApplyTimer(1f, () =>
            {
                if (isShowSkillHintAnima)
                {
                    newSkillHint.DOKill();
                    DG.Tweening.Sequence seq = DOTween.Sequence();
                    seq.Append(newSkillHint.DOScale(new Vector3(1.5f, 1f, 1f), 0.1f));
                    seq.Append(newSkillHint.DOScale(new Vector3(1f, 1.5f, 1f), 0.1f));
                    seq.Append(newSkillHint.DOScale(Vector3.one, 0.1f));
                    seq.Play().SetUpdate(true).OnComplete(NewSkillHintAnima);
                }
            }, true);
        }
    }

    /// <summary>
    /// Clearing the flag stops the pending timer from starting a new sequence, and DOKill stops one
    /// already running.
    /// </summary>
    public void HideNewSkillHint()
    {
        if (!isShowSkillHintAnima)
        {
            return;
        }
        newSkillHint.gameObject.SetActive(false);
        isShowSkillHintAnima = false;
        newSkillHint.DOKill();
    }

    [Header("空装备格子提示")]
    public RectTransform[] EmptyEquipSlotHint;

    /// <summary>
    /// Indexes at or beyond SlotCount return at once. An empty slot uses effect 0, and a filled
    /// slot uses the effect at its group type's index. The z of -10 places the effect in front.
    /// Toggling the object off and on restarts it.
    /// </summary>
    public void SetCurrentUseEquip(int slotIndex)
    {
        UI_Skill curUsingSkill = null;
        if (slotIndex >= ui_Equipement.SlotCount)
        {
            return;
        }
        if (ui_Equipement.equipSkills.ContainsKey(slotIndex))
        {
            curUsingSkill = ui_Equipement.equipSkills[slotIndex];
        }

        if (curUsingSkill == null)
        {
            RectTransform empty = ui_Equipement.equipSlots[slotIndex];
            UsingSlotEffects[0].transform.position = new Vector3(empty.position.x, empty.position.y, -10);
            UsingSlotEffects[0].gameObject.SetActive(false);
            UsingSlotEffects[0].gameObject.SetActive(true);
        }
        else
        {
            int effectIndex = (int)curUsingSkill.groupType;
            RectTransform slot = ui_Equipement.equipSlots[slotIndex];
            UsingSlotEffects[effectIndex].transform.position = new Vector3(slot.position.x, slot.position.y, -10);
            UsingSlotEffects[effectIndex].gameObject.SetActive(false);
            UsingSlotEffects[effectIndex].gameObject.SetActive(true);
        }
        playingEquipEffect = true;
    }

    public void HideEquipEffect()
    {
        foreach (var rect in UsingSlotEffects)
        {
            rect.gameObject.SetActive(false);
        }

        playingEquipEffect = false;
    }

    /// <summary>
    /// Equip effects are hidden as soon as another UI covers this screen.
    /// </summary>
    void CheckEffect()
    {
        if (playingEquipEffect && !(MonoSinglton<UIMgr>.Instance.TopUI is UI_Main))
        {
            HideEquipEffect();
        }
    }

    void OpenSchool()
    {
        if (SchoolButton.transform.Find("lock").gameObject.activeSelf)
        {
            Utils.ShowSignPopups2(string.Format("门派功能在通过{0}关后解锁", MonoSinglton<GameConfigMgr>.Instance.gameConfig.unlockSchoolLevel - 1));
        }
        else
        {
            MonoSinglton<UIMgr>.Instance.OpenUI<UI_SchoolMain>("UI_SchoolMain");
        }
    }

    void OpenAcupoint()
    {
        if (AcupointsButton.transform.Find("lock").gameObject.activeSelf)
        {
            Utils.ShowSignPopups2(string.Format("经脉功能在通过{0}关后解锁", MonoSinglton<GameConfigMgr>.Instance.gameConfig.unlockAcupointLevel - 1));
        }
        else
        {
            MonoSinglton<UIMgr>.Instance.OpenUI<UI_Acupoints>("UI_Acupoints");
        }
    }

    /// <summary>
    /// With no story count left, a click does nothing. With count left, the story opens if its
    /// cooldown is under 0.5 s, otherwise the ad popup offers a reset.
    /// </summary>
    void OpenPlot()
    {
        if (MissionButton.transform.Find("lock").gameObject.activeSelf)
        {
            Utils.ShowSignPopups2(string.Format("剧情功能在通过{0}关后解锁", MonoSinglton<GameConfigMgr>.Instance.gameConfig.unlockPlotLevel - 1));
        }
        else
        {
            if (MonoSinglton<GameManager>.Instance.GetPlayerData().storyShowCount > 0)
            {
                if (MonoSinglton<GameManager>.Instance.GetStoryShowRestTime() < 0.5f)
                {
                    MonoSinglton<UIMgr>.Instance.OpenUI<UI_Story>("UI_Story");
                }
                else
                {
                    MonoSinglton<UIMgr>.Instance.OpenUI<UI_AdPop>("UI_AdPop").OpenPop(UI_AdPop.ADType.RESETSTORY);
                }
            }
        }
    }

    /// <summary>
    /// Once the challenge level is passed, entry also needs a group battle. Below that level the
    /// lock child decides, which RefreshButtonUnlock sets from the same config level.
    /// </summary>
    void OpenChallenge()
    {
        if (MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel >= MonoSinglton<GameConfigMgr>.Instance.gameConfig.unlockChallengeLevel)
        {
            if (!BattleManager.Instance.isUnderGroupBattle)
            {
                Utils.ShowSignPopups2("现在不能进入挑战模式");
            }
            else
            {
                MonoSinglton<UIMgr>.Instance.OpenUI<UI_ChallengeManager>("UI_ChallengeManager");
            }
        }
        else
        {
            if(ChallengeButton.transform.Find("lock").gameObject.activeSelf)
            {
                Utils.ShowSignPopups2(string.Format("挑战功能在通过{0}关后解锁", MonoSinglton<GameConfigMgr>.Instance.gameConfig.unlockChallengeLevel - 1));
            }
            else
            {
                MonoSinglton<UIMgr>.Instance.OpenUI<UI_ChallengeManager>("UI_ChallengeManager");
            }
        }
    }

    [Header("经脉红点")]
    public GameObject AcupointRedPoint;

    [Header("战斗力上升特效")]
    public GameObject BattlePowerUpEffect;

    [Header("推荐战力")]
    public Button RefrencePowerButton;
    public GameObject RefrencePower;
    public Text RefrencePowerText;

    [Header("战力倍率")]
    public Text MultiRateText;

    /// <summary>
    /// Only after level 23 is passed, and only until the trash-can guide is finished. The timer
    /// counts scaled time while storage stays full. After 3 s it starts the guide whenever no other
    /// guide is running, and it resets only when a slot frees up.
    /// </summary>
    void CheckTrashCanGuide()
    {
        if (MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel <= 23)
        {
            return;
        }

        if (MonoSinglton<GuideManager>.Instance.isFinishConditionGuide(GuideManager.ConditionGuideState.TrashCanGuide))
        {
            return;
        }

        if (ui_Shortage.isFull)
        {
            _shortageFullTimer += Time.deltaTime;
            if (_shortageFullTimer >= 3f && !MonoSinglton<GuideManager>.Instance.inGuide)
            {
                MonoSinglton<GuideManager>.Instance.StartConditionGuide(GuideManager.ConditionGuideState.TrashCanGuide);
            }
        }
        else
        {
            _shortageFullTimer = 0;
        }
    }

    float _shortageFullTimer = 0;

    /// <summary>
    /// Set by CheckSystemOpenGuide and consumed in Update, which starts the challenge guide later
    /// when the button is unlocked and this screen is on top.
    /// </summary>
    bool showChallengeOpenGuide = false;

    /// <summary>
    /// The acupoint guide starts at or above its unlock level, but the school guide starts only
    /// when the highest passed level exactly equals its unlock level.
    /// </summary>
    void CheckSystemOpenGuide()
    {
        int maxPassLevel = MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel;
        GameConfig mGameConfig = MonoSinglton<GameConfigMgr>.Instance.gameConfig;

        if (!MonoSinglton<GuideManager>.Instance.isFinishConditionGuide(GuideManager.ConditionGuideState.OpenAcupointGuide) && maxPassLevel >= mGameConfig.unlockAcupointLevel)
        {
            MonoSinglton<GuideManager>.Instance.StartConditionGuide(GuideManager.ConditionGuideState.OpenAcupointGuide);
        }
        if (!MonoSinglton<GuideManager>.Instance.isFinishConditionGuide(GuideManager.ConditionGuideState.OpenChallengeGuide) && maxPassLevel >= mGameConfig.unlockChallengeLevel)
        {
            showChallengeOpenGuide = true;
        }
        if (!MonoSinglton<GuideManager>.Instance.isFinishConditionGuide(GuideManager.ConditionGuideState.OpenSchoolGuide) && maxPassLevel == mGameConfig.unlockSchoolLevel)
        {
            MonoSinglton<GuideManager>.Instance.StartConditionGuide(GuideManager.ConditionGuideState.OpenSchoolGuide);
        }

        if (MonoSinglton<GameManager>.Instance.GetCurrentSceneLevel().LevelID == 20 && MonoSinglton<GameManager>.Instance.GetDoubleAttackRestTime() == 0)
        {
            MonoSinglton<GuideManager>.Instance.StartConditionGuide(GuideManager.ConditionGuideState.IncaseDoubleAtkGuide);
        }
    }

    [Header("商店红点")]
    public GameObject ShopRedpoint;

    [Header("装备红点")]
    public GameObject PackRedPoint;

    [Header("玩家Buff图标区域")]
    public UI_BuffArea playerBuffArea;
    [Header("敌人Buff图标区域")]
    public UI_BuffArea enemyBuffArea;

    /// <summary>
    /// Ignored while the panel is visible. The image and text fade in over 0.5 s and fade out after
    /// a 3.5 s delay, and the image fade's completion hides the panel, so it shows for about 4 s.
    /// </summary>
    public void ShowReferencePower()
    {
        if (RefrencePower.activeSelf) return;
        RefrencePower.transform.DOKill();
        RefrencePower.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        Color startTextColor = RefrencePower.transform.GetComponentInChildren<Text>(true).color;
        RefrencePower.transform.GetComponentInChildren<Text>(true).color = new Color(startTextColor.r, startTextColor.g, startTextColor.b, 0f);
        RefrencePower.GetComponent<Image>().DOColor(Color.white, 0.5f).SetUpdate(true);
        RefrencePower.GetComponent<Image>().DOColor(new Color(1, 1, 1, 0), 0.5f).SetDelay(3.5f).SetUpdate(true).OnComplete(() => { RefrencePower.SetActive(false); });
        RefrencePower.transform.GetComponentInChildren<Text>(true).DOColor(new Color(startTextColor.r, startTextColor.g, startTextColor.b, 1f), 0.5f).SetUpdate(true);
        RefrencePower.transform.GetComponentInChildren<Text>(true).DOColor(new Color(startTextColor.r, startTextColor.g, startTextColor.b, 0f), 0.5f).SetDelay(3.5f).SetUpdate(true);
        RefrencePower.gameObject.SetActive(true);
    }

    private bool inBuyCD = false;

    /// <summary>
    /// The coin and free boxes count only when ad uses remain and their cooldown is under 0.5 s.
    /// The max box needs only remaining uses. Each box id must exist in both player-data lookups.
    /// </summary>
    private bool CheckTreasureRed()
    {
        int skyAdCount = MonoSinglton<GameManager>.Instance.GetPlayerData().BoxAdCount[coinTreasure.boxId];
        string skyADTime = MonoSinglton<GameManager>.Instance.GetPlayerData().ADIntervalTime[coinTreasure.boxId];
        if (coinTreasure.adCount - skyAdCount > 0 && getResetTime(coinTreasure, skyADTime) < 0.5f)
        {
            return true;
        }

        int freeAdCount = MonoSinglton<GameManager>.Instance.GetPlayerData().BoxAdCount[freeBoxTreasure.boxId];
        string freeADTime = MonoSinglton<GameManager>.Instance.GetPlayerData().ADIntervalTime[freeBoxTreasure.boxId];
        if (freeBoxTreasure.adCount - freeAdCount > 0 && getResetTime(freeBoxTreasure, freeADTime) < 0.5f)
        {
            return true;
        }

        int maxAdCount = MonoSinglton<GameManager>.Instance.GetPlayerData().BoxAdCount[maxBoxTreasure.boxId];
        if (maxBoxTreasure.adCount - maxAdCount > 0)
        {
            return true;
        }
        return false;
    }

    [Header("随机内力宝箱")]
    public RectTransform RandomMoneyRect;
    public Button RandomMoneyButton;
    public Text RandomMoneyRestTimeText;

    [Header("商店宝箱红点")]
    public TreasureData coinTreasure;
    public TreasureData freeBoxTreasure;
    public TreasureData maxBoxTreasure;

    ///小于0.5的都显示广告，因为display延迟
    private float getResetTime(TreasureData treasure, string time)
    {
        DateTime now = UnbiasedTime.Instance.Now();
        DateTime lastConTime = DateTime.FromBinary(Int64.Parse(time));
        return Mathf.Clamp(treasure.intervalTime - (float)(now - lastConTime).TotalSeconds, 0, treasure.intervalTime);
    }

    public bool showReborn = false;
    [Header("武功升级特效")]
    public RectTransform[] SkillLvUpEffects;

    [Header("每日任务按钮")]
    public Button DailyMissionButton;
    public GameObject DailyMissionRedpoint;

    /// <summary>
    /// showReborn is a request flag set elsewhere. It is cleared and the reborn UI opened only once
    /// this screen is on top.
    /// </summary>
    void CheckShowReborn()
    {
        if (!(MonoSinglton<UIMgr>.Instance.TopUI is UI_Main))
        {
            return;
        }
        if (showReborn)
        {
            showReborn = false;
            MonoSinglton<UIMgr>.Instance.OpenUI<UI_Reborn>("UI_Reborn");
        }
    }

    /// <summary>
    /// Checks in order: locked gives false; an unstarted gain below the daily limit gives true; a
    /// finished gain gives true; otherwise it compares acupoint power with the next unlock cost.
    /// That cost comes from the last owned acupoint, or from the first node of acupoint data 1 when
    /// none is owned.
    /// </summary>
    private bool CheckAcupointRed()
    {
        if (MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel < MonoSinglton<GameConfigMgr>.Instance.gameConfig.unlockAcupointLevel)
        {
            return false;
        }
        GameManager.AdditionSaveData mData = MonoSinglton<GameManager>.Instance.GetAdditionData();
        if (!mData.inGainAcuPower && mData.gainAcuPowerCount < MonoSinglton<GameConfigMgr>.Instance.gameConfig.GetDayGainAcuCount())
        {
            return true;
        }
        if (mData.inGainAcuPower && MonoSinglton<GameManager>.Instance.GetGainAcuRestTime() <= 0)
        {
            return true;
        }
        if (mData.playerAcupoints.Count > 0)
        {
            PlayerAcupoint lastAcupoint = mData.playerAcupoints[mData.playerAcupoints.Count - 1];
            if (!lastAcupoint.isAllAcuUnlock() && mData.acuPower >= lastAcupoint.GetAcupoint(lastAcupoint.unlockIndex).needMat)
            {
                return true;
            }
        }
        else//如果压根没有解锁过经脉,从最底层的经脉结点开始
        {
            if (mData.acuPower >= MonoSinglton<GameConfigMgr>.Instance.FindAcupointsData(1).acupoints[0].needMat)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Level id whose recommendation is on screen, so the power is recalculated only when the
    /// target boss level changes.
    /// </summary>
    private int cachedReferenceLevelId = 0;
    /// <summary>
    /// 显示推荐战力
    /// </summary>
    private void CheckReferencePower()
    {
        if (RefrencePower.activeSelf)
        {
            int currentLevelId = MonoSinglton<GameManager>.Instance.GetCurrentSceneLevel().LevelID;
            int maxLv = MonoSinglton<GameConfigMgr>.Instance.MaxSceneLevel;
            // The target is the next multiple of 5 above the current level. Example: 12 gives
            // (12/5 + 1) * 5 = 15, and 15 gives 20. Within five levels of the last level, the last
            // level is used instead.
            if (currentLevelId <= maxLv - 5)
            {
                maxLv = (MonoSinglton<GameManager>.Instance.GetCurrentSceneLevel().LevelID / 5 + 1) * 5;
            }

            if(cachedReferenceLevelId == maxLv)
            {
                return;
            }
            cachedReferenceLevelId = maxLv;

            SceneLevelData mData = MonoSinglton<GameConfigMgr>.Instance.FindSecenLevelData(cachedReferenceLevelId);
            if (!mData.isBossLevel)
            {
                Debug.LogError("推荐战力关卡不是Boss关卡!");
                return;
            }
            EnemyData enemyData = MonoSinglton<GameConfigMgr>.Instance.FindEnemyDataByUid(mData.levelSpawnData.spawnList[0].EnemyIdentity);
            double totalPower = 0;
            // Enemy attack and health scale by 1.5 to the level's sceneLevelMulti. Example: multi
            // 2 gives 2.25 times. Health and weight are split evenly across the enemy's skills
            // before summing each skill's power.
            double atk = enemyData.Attack * Math.Pow(1.5f, MonoSinglton<GameConfigMgr>.Instance.FindSecenLevelData(maxLv).sceneLevelMulti);
            double hp = enemyData.Health * Math.Pow(1.5f, MonoSinglton<GameConfigMgr>.Instance.FindSecenLevelData(maxLv).sceneLevelMulti);
            for (int i = 0; i < enemyData.enemySkillList.Count; i++)
            {
                EnemyData.EnemySkill skill = enemyData.enemySkillList[i];
                totalPower += BattlePowerHelper.CalculatePower(atk, hp / enemyData.enemySkillList.Count, 1, skill.buffData, false, skill.SkillIdentity, 1f / (float)enemyData.enemySkillList.Count);
            }
            if (totalPower > 10000)
            {
                int floatIndex = 0;
                double curNumber = Utils.FormatNumber(totalPower, ref floatIndex);
                floatIndex--;
                string floatUnit = floatIndex >= 0 ? MonoSinglton<GameConfigMgr>.Instance.gameConfig.moneyUnit[floatIndex] : "";
                RefrencePowerText.text = string.Format("下个强敌推荐战力：{0}", Utils.RoundNumberString(curNumber) + floatUnit);
            }
            else
            {
                RefrencePowerText.text = string.Format("下个强敌推荐战力：{0}", Utils.GetNumberString(totalPower, "0"));
            }
        }
    }

    [Header("等级宝箱")]
    public RectTransform LvBoxRect;
    public Button LvBoxButon;
    public Text LvBoxText;
    public GameObject lvBoxEffect;
    public GameObject lvBoxIcon;

    /// <summary>
    /// Does nothing while the box is showing or no random level-up is pending. It places the box
    /// over a random filled equip slot, or slot 0 when none is filled. Listeners are cleared before
    /// adding, so a click acts on the slot chosen here.
    /// </summary>
    public void ShowLvUpBox()
    {
        if (LvBoxRect.gameObject.activeSelf) return;
        if (MonoSinglton<GameManager>.Instance.hasRandomLvUp)
        {
            List<int> validSlotIndex = new List<int>();
            for (int i = 0; i < ui_Equipement.SlotCount; i++)
            {
                if (!ui_Equipement.isSlotEmpty(i))
                {
                    validSlotIndex.Add(i);
                }
            }
            int slotIndex = 0;
            if (validSlotIndex.Count > 0)
            {
                slotIndex = validSlotIndex[UnityEngine.Random.Range(0, validSlotIndex.Count)];
            }
            var slot = ui_Equipement.equipSlots[slotIndex];

            LvBoxRect.position = slot.position;
            // Lifts the box by half the slot height plus 32 so it sits above the slot.
            LvBoxRect.anchoredPosition += new Vector2(0, slot.sizeDelta.y / 2f + 32f);
            LvBoxRect.gameObject.SetActive(true);
            LvBoxButon.image.rectTransform.DOKill();
            // The button bobs from -10 up to 0 and back forever. DOKill first stops the loop from
            // a previous show.
            LvBoxButon.image.rectTransform.anchoredPosition = Vector2.zero;
            LvBoxButon.image.rectTransform.anchoredPosition += new Vector2(0, -10f);
            Vector2 targetPos = LvBoxButon.image.rectTransform.anchoredPosition + new Vector2(0, 10f);
            LvBoxButon.image.rectTransform.DOAnchorPos(targetPos, 0.4f).SetLoops(-1, LoopType.Yoyo).SetUpdate(true);
            LvBoxButon.onClick.RemoveAllListeners();
            LvBoxButon.onClick.AddListener(() =>
            {
                if (ui_Equipement.isSlotEmpty(slotIndex))
                {
                    Utils.ShowSignPopups2("格子中需要有武功才能升级");
                    return;
                }
                else
                {
                    MonoSinglton<UIMgr>.Instance.OpenUI<UI_RandomLvUp>("UI_RandomLvUp").SetSkill(slotIndex, ui_Equipement.equipSkills[slotIndex]);
                }
            });
        }
    }

    /// <summary>
    /// Once visible, the box hides itself when the pending level-up is gone. Its glow and icon show
    /// only while this screen is on top.
    /// </summary>
    void CheckLvUpBox()
    {
        if (!LvBoxRect.gameObject.activeSelf) return;

        LvBoxText.text = Utils.GetTimeString(MonoSinglton<GameManager>.Instance.GetRandomLvRestTime());
        LvBoxRect.gameObject.SetActive(MonoSinglton<GameManager>.Instance.hasRandomLvUp);
        lvBoxEffect.gameObject.SetActive(MonoSinglton<GameManager>.Instance.hasRandomLvUp && MonoSinglton<UIMgr>.Instance.TopUI is UI_Main);
        lvBoxIcon.gameObject.SetActive(MonoSinglton<GameManager>.Instance.hasRandomLvUp && MonoSinglton<UIMgr>.Instance.TopUI is UI_Main);
    }

    /// <summary>
    /// The effect is chosen by the group type's index, moved to the slot, pushed 10 units forward,
    /// and toggled to restart.
    /// </summary>
    public void ShowLvUpEffect(int slotIndex, SkillGroupData.GroupType groupType)
    {
        RectTransform effect = SkillLvUpEffects[(int)groupType];
        effect.position = ui_Equipement.equipSlots[slotIndex].position;
        effect.anchoredPosition3D += new Vector3(0, 0, -10);
        effect.gameObject.SetActive(false);
        effect.gameObject.SetActive(true);
    }

    [Header("防反面板")]
    public RectTransform BlockMaskPanel;
    [Header("防反按钮")]
    public Button BlockButton;

    float _lastBlockTime = 0;
    /// <summary>
    /// Cleared by each accepted block and set again by CheckBlockCD 0.4 s after the last press.
    /// </summary>
    public bool canClickBlock { get; set; }

    /// <summary>
    /// Blocking works only in scene-level mode on a boss level when off cooldown. Every passing
    /// press restarts the 0.4 s cooldown, even if the state does not allow a block. A block can
    /// start from idle or joint movement, or chain from a block that just succeeded.
    /// </summary>
    public void onBlock()
    {
        if (MonoSinglton<GameManager>.Instance.gameMode != GameManager.GameMode.SceneLevelMode)
        {
            return;
        }
        if (!MonoSinglton<GameManager>.Instance.GetCurrentSceneLevel().isBossLevel)
        {
            return;
        }
        if (!canClickBlock)
        {
            return;
        }
        _lastBlockTime = Time.realtimeSinceStartup;
        if (BattleManager.Instance.curJudgeBattle != null && !BattleManager.Instance.curJudgeBattle.BattleTarget)
        {
            if (BattleManager.Instance.playerCtl.CurState == "IdleState"
                || BattleManager.Instance.playerCtl.CurState == "ToghterMoveState")
            {
                BattleManager.Instance.playerCtl.SwitchState<BlockState>();
                canClickBlock = false;
                BlockHelper.UpdateBlockCount();
            }
            else if (BattleManager.Instance.playerCtl.CurState == "BlockState" && BattleManager.Instance.playerCtl.blockingSucceedFlag)
            {
                Debug.Log("连续格挡");
                BattleManager.Instance.playerCtl.SwitchState<BlockState>();
                canClickBlock = false;
                BlockHelper.UpdateBlockCount();
            }
        }
    }

    /// <summary>
    /// Uses real time, so the 0.4 s block cooldown runs out even while Time.timeScale is 0.
    /// </summary>
    void CheckBlockCD()
    {
        if (canClickBlock)
        {
            return;
        }
        float currentTime = Time.realtimeSinceStartup;
        if (currentTime - _lastBlockTime >= 0.4f)
        {
            canClickBlock = true;
        }
    }

    /// <summary>
    /// The cooldown, the time of the last reset and the buy-upgrade count decide when
    /// CheckNewSkillUp may open its popup.
    /// </summary>
    public float newSkillUpCD = 0;
    public float newSkillUpShowTime = 0f;
    public int newSkillUpCounter = 0;
    public bool isFirstShowNewSkillUp;

    /// <summary>
    /// Opens the popup only when the feature is unlocked, the cooldown has passed since the last
    /// ResetNewSkillUp, and enough full-storage upgrades were bought. It passes the elapsed time
    /// and count on.
    /// </summary>
    public void CheckNewSkillUp(int slotIndex, UI_Skill ui_skill)
    {
        if (MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel < MonoSinglton<GameConfigMgr>.Instance.gameConfig.NewSkillUpUnlockLevel)
        {
            return;
        }
        float restShowTime = (Time.realtimeSinceStartup - newSkillUpShowTime);
        if (restShowTime < newSkillUpCD)
        {
            return;
        }

        if (newSkillUpCounter >= MonoSinglton<GameConfigMgr>.Instance.gameConfig.NewSkillUpShowCount)
        {
            UI_NewSkillLvUp temp = MonoSinglton<UIMgr>.Instance.OpenUI<UI_NewSkillLvUp>("UI_NewSkillLvUp");
            temp.SetSkill(slotIndex, ui_skill);
            temp.NotifyCDAndCount(restShowTime, newSkillUpCounter);
            Tea.onEvent("insight_appear", null);
        }
    }

    public void ResetNewSkillUp()
    {
        newSkillUpCounter = 0;
        newSkillUpShowTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Raises or lowers the cooldown by the config step, with MinNewSkillUpCD as a floor. Example:
    /// 60, step 10, floor 30 lowers to 50. At 35 it lowers to 30, not 25.
    /// </summary>
    public void ChangeSkillUpCD(bool increase)
    {
        if (increase)
        {
            newSkillUpCD += MonoSinglton<GameConfigMgr>.Instance.gameConfig.NewSkillUpCdAddition;
        }
        else
        {
            float restNewCd = newSkillUpCD - MonoSinglton<GameConfigMgr>.Instance.gameConfig.NewSkillUpCdAddition;
            newSkillUpCD = Mathf.Max(restNewCd, MonoSinglton<GameConfigMgr>.Instance.gameConfig.MinNewSkillUpCD);
        }
    }

    private bool equipMeetLvUp = false;

    /// <summary>
    /// Marks the pack red point when the feature is unlocked and a worn item or any pack item can
    /// level up. If UI_Pack is not loaded it is opened and closed at once, so SetUpPack can build
    /// its item list for the scan.
    /// </summary>
    public void CheckEquipMeetLvUp()
    {
        if (MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel < MonoSinglton<GameConfigMgr>.Instance.gameConfig.unlockEquipLevel)
        {
            equipMeetLvUp = false;
            return;
        }

        if (BattleManager.Instance.playerCtl.cEquipment.GetEquipmentMeetLvUp())
        {
            equipMeetLvUp = true;
            return;
        }
        UI_Pack pack = MonoSinglton<UIMgr>.Instance.FindUI<UI_Pack>("UI_Pack");
        if (pack == null)
        {
            pack = MonoSinglton<UIMgr>.Instance.OpenUI<UI_Pack>("UI_Pack");
            MonoSinglton<UIMgr>.Instance.CloseUI("UI_Pack", false);
        }
        pack.SetUpHero();
        pack.SetUpPack();
        for (int i = 0; i < pack.PackGroup.childCount; i++)
        {
            if (pack.PackGroup.GetChild(i).GetComponent<EquipItem>().equipment.MatMeetLvUp())
            {
                equipMeetLvUp = true;
                return;
            }
        }
        equipMeetLvUp = false;
    }

    float _lastUpdateTime = 0;
    float _updateTimeTimer = 0;

    /// <summary>
    /// Rebuilds both panels with every skill below the given buy level raised to it; higher skills
    /// keep their level. Entries use the form group,level, and empty slots use Null. Example: a
    /// level 3 group A skill with buy level 5 becomes A,5. The lists hold 10 storage and 5 equip
    /// slots, so keys must be below those counts.
    /// </summary>
    public void SyncAllSkillLevel(int curBuyLevel)
    {
        List<string> autoMergeShortageSkill = new List<string>() {"Null","Null","Null","Null","Null","Null","Null","Null","Null","Null", };
        foreach (KeyValuePair<int,UI_Skill> item in ui_Shortage.shortageSkills)
        {
            if(item.Value.Level < curBuyLevel)
            {
                autoMergeShortageSkill[item.Key] = item.Value.groupType.ToString() + "," + curBuyLevel.ToString();
            }
            else//even the skill is higher than buyLevel, also recall the skill!
            {
                autoMergeShortageSkill[item.Key] = item.Value.groupType.ToString() + "," + item.Value.Level.ToString() ;
            }
        }
        ui_Shortage.LoadList(autoMergeShortageSkill);

        List<string> autoEquipSkill = new List<string>() { "Null", "Null", "Null", "Null", "Null", };
        foreach (KeyValuePair<int,UI_Skill> item in ui_Equipement.equipSkills)
        {
            if(item.Value.Level < curBuyLevel)
            {
                autoEquipSkill[item.Key] = item.Value.groupType.ToString() + "," + curBuyLevel.ToString();
            }
            else
            {
                autoEquipSkill[item.Key] = item.Value.groupType.ToString() + "," + item.Value.Level.ToString();
            }
        }
        ui_Equipement.LoadList(autoEquipSkill);

        //当提升内力等级时触发自动合成
        if (MonoSinglton<GameManager>.Instance.GetAutoMergeRestTime() > 0f)
        {
            // If auto-merge time remains, merging is stopped during the reload and resumed one
            // second later.
            ui_Shortage.AutoMerge(false);
            MonoSinglton<TimerManager>.Instance.ApplyTimer(1, () => { ui_Shortage.AutoMerge(true); }, true);
        }
    }

    public GameObject buyLevelUpEffect;
    /// <summary>
    /// Buy level already celebrated by CheckBuyLevelEffect. Start seeds it with the saved buy
    /// level.
    /// </summary>
    public int _lastBuyLevel;

    /// <summary>
    /// While another UI is on top this returns before comparing levels, so a rise is kept and its
    /// effect plays half a second after this screen is on top again.
    /// </summary>
    public void CheckBuyLevelEffect()
    {
        if (!(MonoSinglton<UIMgr>.Instance.TopUI is UI_Main))
        {
            if (buyLevelUpEffect.activeSelf)
            {
                buyLevelUpEffect.SetActive(false);
            }
            return;
        }

        int buyLevel = MonoSinglton<GameManager>.Instance.GetPlayerData().buyLevel;
        if (buyLevel > _lastBuyLevel)
        {
            MonoSinglton<TimerManager>.Instance.ApplyTimer(0.5f, () =>
            {
                buyLevelUpEffect.SetActive(false);
                buyLevelUpEffect.SetActive(true);
            }, true);
            _lastBuyLevel = buyLevel;
        }
    }

    public Image RenShenIcon;

    /// <summary>
    /// Sets the icon alpha to 1, then fades it to 0 over the given seconds using unscaled time.
    /// </summary>
    public void ShowRenShen(float time)
    {
        Color iconColor = RenShenIcon.color;
        iconColor.a = 1f;
        RenShenIcon.color = iconColor;
        RenShenIcon.CrossFadeAlpha(0f, time, true);
    }
}
