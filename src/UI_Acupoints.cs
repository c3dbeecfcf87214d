/*
 * Drives the meridian screen. On opening it pauses battle, rebuilds the hero model, works out the
 * next meridian group and point from saved progress, and builds that group's map from its prefab.
 * Each frame, Update decides which sitting controls are visible from three things: the sitting
 * flag, the remaining time, and whether stored power covers the next point's cost. Buttons start a
 * sitting session, collect its result normally or doubled through a reward flow, speed it up, or
 * spend power to open the point, after which the map is rebuilt. curAcuUid, curPointIndex and
 * curAcupointsData are shared by all of these, and OnView must set them before Update reads them.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI_Acupoints : UIBase
{   
    //经脉解锁UI
    public static bool isDouble;    
    /// <summary>
    /// These three sprites are read by UI_AcupointsInfo.SetPointState to paint passed, current and
    /// later points.
    /// </summary>
    public Sprite pointLockedSprite;
    public Sprite pointUnlockedSprite;
    public Sprite curPointSprite;
    public Button BackButton;
    public Text AcupowerText;
    public RectTransform Overlay;

    [Header("打坐面板")]
    public Button SkipButton;
    public Button GainButton;
    public Button DoubleButton;
    public Button DoGainPowerButton;
    public Text RestTitleText;
    public Text RestTimeText;
    public Text RestCountText;
    public Text GainPowerText;

    [Header("经脉面板")]
    public Text pointNameText;
    public Text pointAtkText;
    public Text pointHpText;
    public Text needPowerText;
    public Button gainPointButton;
    public Text unlockText;
    public Color textColor;
    public Color powerColor;
    public Text canGainText;
    public GameObject buttonRed;

    [Header("模型位置")]
    public RectTransform HeroParent;
    public RuntimeAnimatorController AnimatorController;

    /// <summary>
    /// Index of the next point to open inside group curAcuUid; OnView derives it from saved
    /// progress, and lookups into acupoints clamp a negative value to 0.
    /// </summary>
    private int curPointIndex;
    private AcupointsData curAcupointsData;
    /// <summary>
    /// The instantiated map of the current group; SelectAcuPanel replaces it whole.
    /// </summary>
    private UI_AcupointsInfo curAcuMap;

    [Header("属性总览")]
    public Button TotalButton;
    public Button CloseTotalButton;
    public RectTransform TotalPanel;
    public Text TotalText;

    ParticleSystem inAcupoint_effect;//打坐时的粒子特效

    [Header("打通特效")]
    //点亮经脉特效
    public GameObject PointEffectObject;

    [Space(25f)]
    public GameObject acuEffect;
    /// <summary>
    /// Uid of the group shown; starts at 1, and OnView resets it before deriving the next group.
    /// </summary>
    private int curAcuUid = 1;

    public GameObject time_txt;

    public Slider power_slider;
    public Button bg_btn;

    public GameObject topPanel;
    public GameObject downPanel;
    /// <summary>
    /// One marker per group: element i-1 stands for group uid i, so index 7 is the eighth group.
    /// </summary>
    public GameObject[] outside_img;

    void Awake()
    {
        // Cached once; Update starts and stops this system while a sitting session runs.
        inAcupoint_effect = transform.Find("PowerupGlow").GetComponent<ParticleSystem>();
    }

    void Start()
    {
        BackButton.onClick.AddListener(() => { MonoSinglton<UIMgr>.Instance.CloseUI(Identity); });

        //开始打坐
        DoGainPowerButton.onClick.AddListener(()=> 
        {
            // Starts a session only when none is running, so repeated taps do not restart it; the
            // event logs the point as uid-index, e.g. group 2 point 3 gives "2-3".
            if(!MonoSinglton<GameManager>.Instance.GetAdditionData().inGainAcuPower)
            {
                MonoSinglton<GameManager>.Instance.SyncGainAcuPower();

                Tea.onEvent("regulating_set_start", new Dictionary<string, object>
                {                   
                    {"point_level", string.Format("{0}-{1}",this.curAcuUid,this.curPointIndex) }
                });
            }
        });

        DoubleButton.onClick.AddListener(DoubleGain);
        GainButton.onClick.AddListener(NormalGain);
        gainPointButton.onClick.AddListener(GainPoint);

        SkipButton.onClick.AddListener(Skip);

        // Builds the totals text on open. Status fractions show as whole percents, so 0.25 becomes
        // 25%, followed by one effect line per group whose points are all unlocked.
        // SetAsLastSibling draws the panel above the map and effects.
        TotalButton.onClick.AddListener(() => 
        {
            TotalPanel.gameObject.SetActive(true);
            TotalPanel.transform.SetAsLastSibling();

            string str = "总攻击力:" + (MonoSinglton<BattleManager>.Instance.playerCtl.Status.acupoint_atk_addtion * 100).ToString("0") + "%\r\n";
            str += "总血量:" + (MonoSinglton<BattleManager>.Instance.playerCtl.Status.acupoint_hp_addtion * 100).ToString("0") + "%\r\n";
            for (int i = 0; i < MonoSinglton<GameManager>.Instance.GetAdditionData().playerAcupoints.Count; i++)
            {
                PlayerAcupoint playerAcupoint = MonoSinglton<GameManager>.Instance.GetAdditionData().playerAcupoints[i];
                if(playerAcupoint.isAllAcuUnlock())
                {
                    str += GetAcuEffectString(MonoSinglton<GameConfigMgr>.Instance.FindAcupointsData(playerAcupoint.uid))+"\r\n";
                }
            }

            TotalText.text = str;
        });

        CloseTotalButton.onClick.AddListener(() => 
        {
            TotalPanel.gameObject.SetActive(false);
        });
    }

    public override void OnView()
    {
        base.OnView();
        // Battle stays paused while this screen is open; OnDisview resumes it.
        MonoSinglton<GameManager>.Instance.PauseBattle();

        SetUpHero();
        this.curAcuUid = 1;
        // Orders progress by ascending uid so the last entry is the furthest group reached.
        MonoSinglton<GameManager>.Instance.GetAdditionData().playerAcupoints.Sort((PlayerAcupoint a, PlayerAcupoint b) =>
        {
            return a.uid < b.uid ? -1 : 1;
        });
        // With empty progress, group 1 stays selected and curPointIndex keeps its current value.
        if (MonoSinglton<GameManager>.Instance.GetAdditionData().playerAcupoints.Count > 0)
        {
            PlayerAcupoint last = MonoSinglton<GameManager>.Instance.GetAdditionData().playerAcupoints[MonoSinglton<GameManager>.Instance.GetAdditionData().playerAcupoints.Count - 1];
            // Example: the last entry is group 3, fully unlocked, and config for group 4 exists,
            // so the view moves to group 4 point 0. With no group 4, it stays on group 3 at its
            // last index and the eighth marker shows as unlocked. If group 3 is unfinished with
            // unlockIndex 2, the next point is 3.
            if (last.isAllAcuUnlock())
            {
                if (MonoSinglton<GameConfigMgr>.Instance.FindAcupointsData(last.uid + 1) != null)
                {
                    curAcuUid = last.uid + 1;
                    curPointIndex = 0;
                }
                else
                {
                    curAcuUid = last.uid;
                    curPointIndex = last.unlockIndex;

                    outside_img[7].transform.Find("img").gameObject.SetActive(true);
                    outside_img[7].transform.Find("unlock_img").gameObject.SetActive(true);
                    outside_img[7].transform.Find("cur_img").gameObject.SetActive(false);
                    outside_img[7].GetComponent<Button>().enabled = true;
                }
            }
            else
            {
                curAcuUid = last.uid;
                curPointIndex = last.unlockIndex + 1;
            }
        }
        // Removes any popup left from a previous visit.
        if (acuEffect != null)
            Destroy(acuEffect);

        // Must follow the uid choice, since the map, texts and slider below all read this data.
        this.curAcupointsData = MonoSinglton<GameConfigMgr>.Instance.FindAcupointsData(this.curAcuUid);
        AcupowerText.text = MonoSinglton<GameManager>.Instance.GetAdditionData().acuPower.ToString("0");

        // Hides the old map first; SelectAcuPanel then destroys it and builds the one for
        // curAcupointsData.
        SelectGainPowerPanel();
        SelectAcuPanel();

        // Initial button states; Update recomputes them every frame and adds the power-cost
        // condition.
        DoGainPowerButton.gameObject.SetActive(!MonoSinglton<GameManager>.Instance.GetAdditionData().inGainAcuPower);
        DoubleButton.gameObject.SetActive(MonoSinglton<GameManager>.Instance.GetAdditionData().inGainAcuPower && MonoSinglton<GameManager>.Instance.GetGainAcuRestTime() == 0);
        GainButton.gameObject.SetActive(MonoSinglton<GameManager>.Instance.GetAdditionData().inGainAcuPower && MonoSinglton<GameManager>.Instance.GetGainAcuRestTime() == 0);
        TotalPanel.gameObject.SetActive(false);

        PointEffectObject.SetActive(false);

        UpdatePowerSlider();
        // Marker states depend on curAcuUid, so this runs after it is set.
        UpdateAccupointOutsideShow();
        // Derives curAcuUid and curPointIndex again with the same rules as above.
        if (MonoSinglton<GameManager>.Instance.GetAdditionData().playerAcupoints.Count > 0)
        {
            PlayerAcupoint last = MonoSinglton<GameManager>.Instance.GetAdditionData().playerAcupoints[MonoSinglton<GameManager>.Instance.GetAdditionData().playerAcupoints.Count - 1];
            if (last.isAllAcuUnlock())
            {
                if (MonoSinglton<GameConfigMgr>.Instance.FindAcupointsData(last.uid + 1) != null)
                {
                    curAcuUid = last.uid + 1;
                    curPointIndex = 0;
                }
                else
                {
                    curAcuUid = last.uid;
                    curPointIndex = last.unlockIndex;

                    outside_img[7].transform.Find("img").gameObject.SetActive(true);
                    outside_img[7].transform.Find("unlock_img").gameObject.SetActive(true);
                    outside_img[7].transform.Find("cur_img").gameObject.SetActive(false);
                    outside_img[7].GetComponent<Button>().enabled = true;
                }
            }
            else
            {
                curAcuUid = last.uid;
                curPointIndex = last.unlockIndex + 1;
            }
        }
        var cur_dataAcu = curAcupointsData.acupoints[curPointIndex < 0 ? 0 : curPointIndex];
    }

    void SetUpHero()
    {
        // Destroy is deferred to the end of the frame, so child indices stay valid while the loop
        // runs; children whose names contain Light are kept.
        for (int i = 0; i < HeroParent.childCount; i++)
        {
            if (!HeroParent.GetChild(i).name.Contains("Light"))
            {
                Destroy(HeroParent.GetChild(i).gameObject);
            }
        }
        // Spawns the model of the currently selected skin under HeroParent.
        GameObject obj = Instantiate(MonoSinglton<GameConfigMgr>.Instance.gameConfig.HeroSkinData.HeroInfos[MonoSinglton<GameManager>.Instance.GetAdditionData().curHeroSkinIndex].HeroObject, HeroParent);
        foreach (Transform t in obj.GetComponentsInChildren<Transform>())
        {
            // Layer 5 is Unity's built-in UI layer; it is set on the root and every child.
            t.gameObject.layer = 5;
        }
        obj.GetComponent<Animator>().runtimeAnimatorController = AnimatorController;
    }

    public override void OnDisview()
    {
        base.OnDisview();
        // Pairs with PauseBattle in OnView.
        MonoSinglton<GameManager>.Instance.ResumeBattle();
    }

    public void SelectGainPowerPanel()
    {
        if (curAcuMap != null)
            curAcuMap.gameObject.SetActive(false);
    }

    public void SelectAcuPanel()
    {
        // Destroyed at once rather than at frame end, so the old and new maps never sit under
        // Overlay together.
        if (curAcuMap != null)
            GameObject.DestroyImmediate(curAcuMap.gameObject);
        curAcuMap = Instantiate(curAcupointsData.acupointUI, Overlay).GetComponent<UI_AcupointsInfo>();
        curAcuMap.gameObject.SetActive(true);
        // InitPointsInfo must run before SetPointState, which reads its sprites through the host
        // stored here.
        curAcuMap.InitPointsInfo(curAcupointsData, this);
        curAcuMap.SetPointState(curPointIndex);
        // Moves the unlock effect onto the current point, so it shows there when GainPoint enables
        // it.
        PointEffectObject.transform.position = curAcuMap.pointsImage[curPointIndex].transform.position;
        string s_color = "#148216";
        AcupointsData.Acupoint _data = curAcupointsData.acupoints[curPointIndex < 0 ? 0 : curPointIndex];
        //经脉信息
        pointNameText.text = _data.acupName;
        // Shows the current total as a whole percent and this point's bonus in green, e.g. total
        // 0.3 with bonus 0.05 reads 30% +5%.
        pointAtkText.text = string.Format("{0}%      <color={1}>+{2}</color>", (MonoSinglton<BattleManager>.Instance.playerCtl.Status.acupoint_atk_addtion * 100f).ToString("0"), s_color, _data.atkAddtion * 100f + "%");
        pointHpText.text = string.Format("{0}%       <color={1}>+{2}</color>", (MonoSinglton<BattleManager>.Instance.playerCtl.Status.acupoint_hp_addtion * 100f).ToString("0"), s_color, _data.hpAddtion * 100 + "%");
        // Reads as held/needed, e.g. 120/300.
        needPowerText.text = MonoSinglton<GameManager>.Instance.GetAdditionData().acuPower.ToString("0") + "/" + _data.needMat;
    }

    void Update()
    {
        // The next point's cost drives most visibility rules below.
        AcupointsData.Acupoint _data = curAcupointsData.acupoints[curPointIndex < 0 ? 0 : curPointIndex];
        //打坐信息
        int restCount = MonoSinglton<GameConfigMgr>.Instance.gameConfig.GetDayGainAcuCount() - MonoSinglton<GameManager>.Instance.GetAdditionData().gainAcuPowerCount;
        RestCountText.text = string.Format("({0}/{1})", restCount > 0 ? restCount.ToString() : "0"
            , MonoSinglton<GameConfigMgr>.Instance.gameConfig.GetDayGainAcuCount());
        // Expected gain of one session is multiplier × per-second rate × duration, e.g. 2 × 1 ×
        // 600 shows 1200.
        double m = MonoSinglton<GameConfigMgr>.Instance.gameConfig.GetGainAcuPowerMulti() * (MonoSinglton<GameConfigMgr>.Instance.gameConfig.GetAcuPowerPerSecond()
            * MonoSinglton<GameConfigMgr>.Instance.gameConfig.GainAcuOnceDuration);
        GainPowerText.text = Math.Round(m).ToString();
        DoGainPowerButton.interactable = restCount > 0;

        // Sitting controls show only while power is below the cost. The start button shows when
        // idle, the collect buttons once the remaining time reaches 0, and skip while time
        // remains.
        DoGainPowerButton.gameObject.SetActive(!MonoSinglton<GameManager>.Instance.GetAdditionData().inGainAcuPower && MonoSinglton<GameManager>.Instance.GetAdditionData().acuPower < _data.needMat);
        DoubleButton.gameObject.SetActive(MonoSinglton<GameManager>.Instance.GetAdditionData().inGainAcuPower && MonoSinglton<GameManager>.Instance.GetGainAcuRestTime() == 0 && MonoSinglton<GameManager>.Instance.GetAdditionData().acuPower < _data.needMat);
        GainButton.gameObject.SetActive(MonoSinglton<GameManager>.Instance.GetAdditionData().inGainAcuPower && MonoSinglton<GameManager>.Instance.GetGainAcuRestTime() == 0 && MonoSinglton<GameManager>.Instance.GetAdditionData().acuPower < _data.needMat);
        SkipButton.transform.parent.gameObject.SetActive(MonoSinglton<GameManager>.Instance.GetAdditionData().inGainAcuPower && MonoSinglton<GameManager>.Instance.GetGainAcuRestTime() > 0 && MonoSinglton<GameManager>.Instance.GetAdditionData().acuPower < _data.needMat);
        RestCountText.transform.parent.gameObject.SetActive(!MonoSinglton<GameManager>.Instance.GetAdditionData().inGainAcuPower && MonoSinglton<GameManager>.Instance.GetAdditionData().acuPower < _data.needMat);
        GainPowerText.transform.parent.gameObject.SetActive(!MonoSinglton<GameManager>.Instance.GetAdditionData().inGainAcuPower && MonoSinglton<GameManager>.Instance.GetAdditionData().acuPower < _data.needMat);

        // The open-point button replaces them once power covers the cost.
        gainPointButton.gameObject.SetActive(MonoSinglton<GameManager>.Instance.GetAdditionData().acuPower >= _data.needMat);

        if (acuEffect != null)
            acuEffect.transform.SetAsLastSibling();

        // The time label hides while collect buttons show and reappears with the start button;
        // otherwise it keeps its last state.
        if (GainButton.gameObject.activeSelf || DoubleButton.gameObject.activeSelf)
        {
            time_txt.SetActive(false);
        }
        else if (DoGainPowerButton.gameObject.activeSelf)
        {
            time_txt.SetActive(true);
        }

        // While sitting, the label counts down the remaining time; otherwise it shows the length
        // of one session.
        if (MonoSinglton<GameManager>.Instance.GetAdditionData().inGainAcuPower)
        {
            if (!inAcupoint_effect.isPlaying)
            {
                inAcupoint_effect.Play();

            }
            RestTitleText.text = "剩余时间:";
            RestTimeText.text = Utils.GetTimeString(MonoSinglton<GameManager>.Instance.GetGainAcuRestTime());
        }
        else
        {
            RestTitleText.text = "打坐时间:";
            RestTimeText.text = Utils.GetTimeString(MonoSinglton<GameConfigMgr>.Instance.gameConfig.GetGainAcuOnceDuration());

        }

        // The start button's red dot appears only while sittings remain today.
        if (restCount <= 0)
        {
            DoGainPowerButton.transform.Find("red").gameObject.SetActive(false);
        }
        else
        {
            DoGainPowerButton.transform.Find("red").gameObject.SetActive(true);
        }

        // The glow plays during a session and stops otherwise; this check does not start it while
        // the totals panel is open.
        if (MonoSinglton<GameManager>.Instance.GetAdditionData().inGainAcuPower)
        {
            if (!TotalPanel.gameObject.activeSelf && !inAcupoint_effect.isPlaying)
                inAcupoint_effect.Play();
        }
        else
            inAcupoint_effect.Stop();

        // Runs last, so these interactable settings override the ones set earlier in the same
        // frame.
        if (MonoSinglton<GameManager>.Instance.AllAcupointsUnlock())   //解锁完所有经脉
        {
            unlockText.text = string.Format("已打通所有经脉");
            unlockText.gameObject.SetActive(true);
            gainPointButton.interactable = false;
            DoGainPowerButton.interactable = false;
            gainPointButton.transform.Find("red").gameObject.SetActive(false);
        }
    }
    //正常获得
    public void NormalGain()
    {
        Singlton<AudioManager>.Instance.ClcickButton();   //播放点击音效

        // Clears the doubled flag and locks both collect buttons so this session's result is taken
        // once, then counts the daily mission and plays the finish effect.
        isDouble = false;
        GainButton.interactable = false;
        DoubleButton.interactable = false;
        MonoSinglton<DailyMissionManager>.Instance.UpdateMissionCounter(DailyMissionType.GainAcupower);
        PlayFinishAcupointEffect();

        Tea.onEvent("regulating_set_finish", new Dictionary<string, object>
        {            
            {"gaintype", "normal"},
            {"point_level", string.Format("{0}-{1}",this.curAcuUid,this.curPointIndex) }
        });
    }

    //双倍经脉产出
    void DoubleGain()
    {
        Singlton<AudioManager>.Instance.ClcickButton();   //播放点击音效

        // When GDTAD reports it cannot show, a short tip appears and nothing else changes.
        if (!GDTAD.couldShow())
        {
            UI_Tips.ShowTips("", 0, 1.5f);
            return;
        }

        // The callback is assigned before ShowReward and replaces any earlier one; only a
        // completed run sets isDouble and repeats the NormalGain steps.
        GDTAD.ADFinishCallBack = (bool adComplete) =>
        {
            if (adComplete)
            {
                isDouble = true;
                GainButton.interactable = false;
                DoubleButton.interactable = false;
                MonoSinglton<DailyMissionManager>.Instance.UpdateMissionCounter(DailyMissionType.GainAcupower);
                PlayFinishAcupointEffect();

                Tea.onEvent("regulating_set_finish", new Dictionary<string, object>
                {
                    {"gaintype", "double"},
                    {"point_level", string.Format("{0}-{1}",this.curAcuUid,this.curPointIndex) }
                });
            }
        };
        GDTAD.ShowReward("acupoint_gainAcu");
    }

    //打通经脉
    public void GainPoint()
    {
        // Restores the sitting controls and hides this button; Update then brings their visibility
        // back in line with power.
        DoGainPowerButton.gameObject.SetActive(true);
        SkipButton.gameObject.SetActive(true);
        GainButton.gameObject.SetActive(true);
        DoubleButton.gameObject.SetActive(true);
        gainPointButton.gameObject.SetActive(false);

        // Blocks this button for 0.5 s against double taps.
        StartCoroutine(AvoidClickFast());

        // GainAcupoint decides success; on failure a popup says power is short.
        if (MonoSinglton<GameManager>.Instance.GainAcupoint(curAcuUid, curPointIndex))
        {
            MonoSinglton<DailyMissionManager>.Instance.UpdateMissionCounter(DailyMissionType.GainAcupoint);
            PointEffectObject.SetActive(true);
            // After 0.5 s the UI is reopened and the map rebuilt, so the opened point shows its
            // new state.
            MonoSinglton<TimerManager>.Instance.ApplyTimer(0.5f, () =>
            {
                MonoSinglton<UIMgr>.Instance.OpenUI<UI_Acupoints>(Identity);
                SelectAcuPanel();

            });
        }
        else
            Utils.ShowSignPopups("真气不足，无法打通经脉");
    }

    //获取经脉拥有的效果文本
    public string GetAcuEffectString(AcupointsData data)
    {
        // Maps a group's effect type to display text. Multiplier types read effectParams[0] with
        // the invariant culture, so "1.5" parses the same on any locale; unlisted types give an
        // empty string.
        switch (data.effectData.effectType)
        {
            case AcupointsData.EffectType.AutoDuration:
                return "自动合成持续时间翻倍";
            case AcupointsData.EffectType.D_AtkDuration:
                return "双倍攻击持续时间翻倍";
            case AcupointsData.EffectType.D_AtkMulti:
                return string.Format("双倍攻击效果加强为{0}倍", float.Parse(data.effectData.effectParams[0], CultureInfo.InvariantCulture));
            case AcupointsData.EffectType.D_BonusDuration:
                return "双倍收益持续时间翻倍";
            case AcupointsData.EffectType.D_BonusMulti:
                return string.Format("双倍收益效果加强为{0}倍", float.Parse(data.effectData.effectParams[0], CultureInfo.InvariantCulture));
            case AcupointsData.EffectType.GainAcuEnhance:
                return "打坐效果加强";
            case AcupointsData.EffectType.TreasureAddition:
                return "关卡箱子广告多获得一枚武功碎片";
        }

        return "";
    }

    public void Skip()
    {
        // Same availability check as DoubleGain; a completed run shortens the session through
        // FasterGainAcuPower.
        if (!GDTAD.couldShow())
        {
            UI_Tips.ShowTips("", 0, 1.5f);
            return;
        }

        GDTAD.ADFinishCallBack = (bool adComplete) =>
        {
            if (adComplete)
            {
                MonoSinglton<GameManager>.Instance.FasterGainAcuPower();
            }
        };

        GDTAD.ShowReward("acupoint_faster");
    }

    //经脉打通时特效
    void PlayFinishAcupointEffect()
    {
        // Stops the sitting glow, plays the activation burst, then spawns 5 orbs under Overlay.
        transform.Find("PowerupGlow").GetComponent<ParticleSystem>().Stop();
        transform.Find("PowerupActivateBlue").GetComponent<ParticleSystem>().Play();
        int cnt = 5;

        for (int i = 0; i < cnt; ++i)
        {
            GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Effect/PowerOrbSmallBlue"));
            obj.transform.SetParent(transform.Find("Overlay").transform);
            obj.transform.localScale = new Vector3(100f, 100f, 100f);
            obj.transform.localPosition = new Vector3(0, 185f, -100f);
            // Each orb gets a z rotation of 45 to 134 or -135 to -46 degrees with even odds;
            // integer Random.Range excludes its upper bound.
            obj.transform.rotation = Quaternion.Euler(new Vector3(0, 0, UnityEngine.Random.Range(0, 2) == 1 ? UnityEngine.Random.Range(45, 135) : UnityEngine.Random.Range(-135, -45)));
        }
    }
    //更新已有的经验丹
    public void UpdateNeedPowerShow()
    {
        AcupointsData.Acupoint _data = curAcupointsData.acupoints[curPointIndex < 0 ? 0 : curPointIndex];
        // Refreshes only the held/needed text, using the clamped current point.
        needPowerText.text = MonoSinglton<GameManager>.Instance.GetAdditionData().acuPower.ToString("0") + "/" + _data.needMat;
    }

    public void UpdatePowerSlider()
    {
        AcupointsData.Acupoint _data = curAcupointsData.acupoints[curPointIndex < 0 ? 0 : curPointIndex];
        // The slider spans the next point's cost; Unity clamps the value, so power above the cost
        // shows full.
        power_slider.maxValue = (float)_data.needMat;
        power_slider.value = (float)MonoSinglton<GameManager>.Instance.GetAdditionData().acuPower;
    }

    IEnumerator AvoidClickFast()
    {
        gainPointButton.interactable = false;
        yield return new WaitForSeconds(0.5f);
        gainPointButton.interactable = true;
    }

    //更新经脉外围上的标记
    public void UpdateAccupointOutsideShow()
    {
        // Rebinds every marker on each call; RemoveAllListeners keeps listeners from piling up
        // across visits.
        for (int i = 1; i <= outside_img.Length; i++)
        {
            // Copy of i for the closure, since a for-loop variable is shared by all iterations.
            int tempIndex = i;
            outside_img[tempIndex - 1].GetComponent<Button>().onClick.RemoveAllListeners();
            outside_img[tempIndex - 1].GetComponent<Button>().onClick.AddListener(() =>
            {
                // Opens one effect popup for group tempIndex under the top UI's Overlay, replacing
                // any earlier one.
                GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/UI/UI_AcuEffect"));
                obj.transform.SetParent(MonoSinglton<UIMgr>.Instance.TopUI.transform.Find("Overlay"), false);

                Text txt1 = obj.transform.GetChild(1).GetComponent<Text>();
                AcupointsData acup = MonoSinglton<GameConfigMgr>.Instance.FindAcupointsData(tempIndex);
                txt1.text = string.Format("\n<size=25>{0}</size>\n{1}\n", acup.totalName, GetAcuEffectString(acup));
                obj.GetComponent<Text>().text = string.Format("\n<size=25>  {0}  </size>\n          {1}          \n", acup.totalName, GetAcuEffectString(acup));
                if (acuEffect != null)
                    Destroy(acuEffect);
                acuEffect = obj;

                // Fixed local offsets place the popup beside markers 1 to 8; other indices keep
                // the default position.
                switch (tempIndex)
                {
                    case 1:
                        acuEffect.transform.localPosition = new Vector2(180, 500);
                        break;
                    case 2:
                        acuEffect.transform.localPosition = new Vector2(60, 200);
                        break;
                    case 3:
                        acuEffect.transform.localPosition = new Vector2(180, -75);
                        break;
                    case 4:
                        acuEffect.transform.localPosition = new Vector2(0, 70);
                        break;
                    case 5:
                        acuEffect.transform.localPosition = new Vector2(-150, -75);
                        break;
                    case 6:
                        acuEffect.transform.localPosition = new Vector2(-80, 200);
                        break;
                    case 7:
                        acuEffect.transform.localPosition = new Vector2(-150, 500);
                        break;
                    case 8:
                        acuEffect.transform.localPosition = new Vector2(0, 340);
                        break;
                    default:
                        break;
                }

            });
            // Groups above the current one are hidden and not clickable, the current one shows
            // cur_img, and earlier ones show img and unlock_img. For example, with curAcuUid 3,
            // markers 1–2 are unlocked, 3 is current, and 4 onward are hidden.
            if (curAcuUid < i)
            {
                outside_img[i - 1].transform.Find("img").gameObject.SetActive(false);
                outside_img[i - 1].transform.Find("unlock_img").gameObject.SetActive(false);
                outside_img[i - 1].transform.Find("cur_img").gameObject.SetActive(false);
                outside_img[i - 1].GetComponent<Button>().enabled = false;
            }
            else if (curAcuUid == i)
            {
                outside_img[i - 1].transform.Find("img").gameObject.SetActive(false);
                outside_img[i - 1].transform.Find("unlock_img").gameObject.SetActive(false);
                outside_img[i - 1].transform.Find("cur_img").gameObject.SetActive(true);
                outside_img[i - 1].GetComponent<Button>().enabled = true;
            }
            else
            {
                outside_img[i - 1].transform.Find("img").gameObject.SetActive(true);
                outside_img[i - 1].transform.Find("unlock_img").gameObject.SetActive(true);
                outside_img[i - 1].transform.Find("cur_img").gameObject.SetActive(false);
                outside_img[i - 1].GetComponent<Button>().enabled = true;
            }
        }
    }
}
