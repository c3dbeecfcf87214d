/*
 * Runs the school screen, switching between a disciple tab and a mission tab filled from
 * SchoolManager's config and the player's saved school data. Buttons are wired once in Awake. Each
 * enable opens the disciple tab, refreshes the name and experience header, and shows the naming
 * panel on first entry. Both lists reuse their item objects when the count matches, otherwise
 * instantiate prefabs, and let SchoolManager fill each item by position. Update sets the mission
 * refresh button each frame from the daily count and the remaining cooldown, while OnView and
 * OnDisview pause and resume battle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class UI_SchoolMain : UIBase
{
    [Header("面板")]
    [Header("--------------------")]
    public GameObject disciplePanel;
    public GameObject missionPanel;
    public GameObject schoolNamePanel;
    public GameObject awardInfoPanel;

    [Header("UI")]
    [Header("--------------------")]
    public Text cutdown_txt;
    public Button disciple_btn;
    public Button task_btn;
    public Button back_btn;
    public Button refreshMission_btn;
    public Text refreshCount_txt;

    [Header("--------------------")]
    public Sprite select_sprite;
    public Sprite unselect_sprite;
    public RectTransform chooseDisciplePanel;

    private List<GameObject> discipleList = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> missionList = new List<GameObject>();


    #region 基础接口
    public List<GameObject> GetDiscipleList()
    {
        return discipleList;
    }
    public List<GameObject> GetMissionList()
    {
        return missionList;
    }
    #endregion


    void Awake()
    {
        Init();
    }

    void Init()
    {
        disciple_btn.onClick.AddListener(() => { OnDiscipleButtonDown(); });
        task_btn.onClick.AddListener(() => { OnTaskButtonDown(); });
        back_btn.onClick.AddListener(() => { OnBackButtonDown(); });
        refreshMission_btn.onClick.AddListener(() => { OnRefreshMissionButtonDown(); });
    }

    /// <summary>
    /// Opening the disciple tab here also sends the disciple count to GDTAD on every enable. The
    /// naming panel's visibility follows the saved first-entry flag.
    /// </summary>
    void OnEnable()
    {
        OnDiscipleButtonDown();
        RefreshSchoolPanel();

        var schoolData = GameManager.Instance.GetAdditionData().schoolData;
        //允许命名
        if (schoolData.isFirstEnterSchool)
        {
            if (schoolNamePanel != null)
            {
                schoolNamePanel.SetActive(true);
            }
        }
        else if (schoolNamePanel != null)
        {
            schoolNamePanel.SetActive(false);
        }

    }

    /// <summary>
    /// Refreshes the school panel.
    /// </summary>
    public void RefreshSchoolPanel()
    {
        var schoolData = SchoolManager.Instance.data;
        var playerSchoolData = GameManager.Instance.GetAdditionData().schoolData;

        var schoolName_txt = transform.Find("SchoolName").Find("SchoolName_txt").GetComponent<Text>();

        var totalExp_txt = transform.Find("TotalExp").Find("TotalExp_txt").GetComponent<Text>();
        totalExp_txt.text = $"{playerSchoolData.totalExp}";
        schoolName_txt.text = playerSchoolData.schoolName;

        // The counter shows refreshes left out of the daily maximum: with a maximum of 5 and 2
        // used, it reads 3/5.
        refreshCount_txt.text = string.Format("刷新次数：{0}/{1}", schoolData.maximumDailyRefreshMissionCount- playerSchoolData.dailyRefreshMissionCount, schoolData.maximumDailyRefreshMissionCount);
    }


    /// <summary>
    /// Refreshes the disciple panel.
    /// </summary>
    public void RefreshDisciplePanel()
    {
        var schoolData = SchoolManager.Instance.data;
        var playerSchoolData = GameManager.Instance.GetAdditionData().schoolData;

        // The list always has one slot per configured disciple, while the header counts only saved
        // entries whose state is not NULL.
        var total = schoolData.disciple.Length;

        int count = 0;
        foreach (var item in playerSchoolData.discipleSavaData)
        {
            if (item.state != (int)DiscipleState.NULL)
            {
                count++;
            }
        }

        var discpleCount_txt = disciplePanel.transform.Find("DiscipleCount_txt").GetComponent<Text>();
        discpleCount_txt.text = string.Format("弟子 {0} / {1}", count, total);

        var content = disciplePanel.GetComponentInChildren<ScrollRect>().content;
        SchoolManager.SetContentSize(content, total);

        for (int i = 0; i < total; i++)
        {
            GameObject tmp = null;
            // Items are reused only when discipleList already holds exactly total entries. In that
            // case content's children are taken by position, so content must hold only these
            // items, in the same order. Otherwise a new item is instantiated and appended for
            // every slot.
            if (total == discipleList.Count)
            {
                tmp = content.transform.GetChild(i).gameObject;
            }
            else
            {
                tmp = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UI/UI_DiscipleItem"), content);
                tmp.transform.SetParent(content);
                tmp.transform.localScale = Vector3.one;
                discipleList.Add(tmp);
            }
            SchoolManager.Instance.SetDiscipleData(tmp, i);
        }
    }

    /// <summary>
    /// Refreshes the mission panel.
    /// </summary>
    public void RefreshMissionPanel()
    {
        var schoolData = SchoolManager.Instance.data;
        var playerSchoolData = GameManager.Instance.GetAdditionData().schoolData;

        // The mission count comes from the saved mission list, not from the config, so it follows
        // the saved data.
        var total = playerSchoolData.eachMissionInfo.Count;

        var content = missionPanel.GetComponentInChildren<ScrollRect>().content;
        SchoolManager.SetContentSize(content, total);

        for (int i = 0; i < total; i++)
        {
            GameObject tmp = null;
            if (total == missionList.Count)
            {
                tmp = content.transform.GetChild(i).gameObject;
            }
            else
            {
                tmp = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UI/UI_MissionItem"), content);
                tmp.transform.SetParent(content);
                tmp.transform.localScale = Vector3.one;
                missionList.Add(tmp);
            }
            SchoolManager.Instance.SetMissionData(tmp, i);
        }
        // After filling, each child of content is given its position and the mission index saved
        // at that position. This reads eachMissionInfo by child index, so content may not hold
        // more children than there are saved missions.
        for(int k = 0;k< content.childCount; k++)
        {
            var item = content.GetChild(k).GetComponent<UI_MissionItem>();
            item.missionListIndex = k;
            item.missionIndex = playerSchoolData.eachMissionInfo[k].missionIndex;
        }

    }



    #region button events


    void OnDiscipleButtonDown()
    {
        disciplePanel.SetActive(true);
        missionPanel.SetActive(false);
        RefreshDisciplePanel();
        int count = GameManager.Instance.GetAdditionData().schoolData.discipleSavaData.Count(disciple => disciple.state != (int)DiscipleState.NULL);
        GDTAD.sendSchoolCounter(count);
        SchoolManager.ChangeButtonImage(disciple_btn, select_sprite);
        SchoolManager.ChangeButtonImage(task_btn, unselect_sprite);
    }

    public void OnTaskButtonDown()
    {
        disciplePanel.SetActive(false);
        missionPanel.SetActive(true);
        RefreshMissionPanel();
        SchoolManager.ChangeButtonImage(disciple_btn, unselect_sprite);
        SchoolManager.ChangeButtonImage(task_btn, select_sprite);
    }

    void OnBackButtonDown()
    {
        UIMgr.Instance.CloseUI("UI_SchoolMain");
    }

    public void OnRefreshMissionButtonDown()
    {
        SchoolData schoolData = SchoolManager.Instance.data;
        SchoolSavaData saveData = GameManager.Instance.GetAdditionData().schoolData;
        // The button's Image child is active while the cooldown runs, as set in Update. In that
        // case the new cooldown start is written only from ADFinishCallBack, when the ad reports
        // completion. With no cooldown running, it is written at once. The daily count, the
        // counter text and AddMission run in both cases.
        if (refreshMission_btn.transform.Find("Image").gameObject.activeSelf)
        {
            GDTAD.ADFinishCallBack = (bool adComplete) =>
            {
                if (!adComplete)
                {
                    return;
                }
                // The time is stored as the string form of DateTime.ToBinary, taken from
                // UnbiasedTime.
                saveData.cutdownBeginTime = UnbiasedTime.Instance.Now().ToBinary().ToString();
            };
        }
        else
        {
            saveData.cutdownBeginTime = UnbiasedTime.Instance.Now().ToBinary().ToString();
        }
        saveData.dailyRefreshMissionCount++;
        int count = saveData.dailyRefreshMissionCount;
        refreshCount_txt.text = string.Format("刷新次数：{0}/{1}", schoolData.maximumDailyRefreshMissionCount - count, schoolData.maximumDailyRefreshMissionCount);
        SchoolManager.Instance.AddMission(missionList);
        
    }


    #endregion
    // Update is called once per frame
    void Update()
    {
        // Update keeps three button states. Once the daily refreshes are used up, it disables the
        // button and shows the used-up text. When the cooldown has finished, it hides the timer
        // and image and centres the label. While the cooldown is still running, it shows both and
        // shifts the label right to make room.
        var schoolData = SchoolManager.Instance.data;
        if (GameManager.Instance.GetAdditionData().schoolData.dailyRefreshMissionCount >= schoolData.maximumDailyRefreshMissionCount)
        {
            refreshMission_btn.interactable = false;
            cutdown_txt.gameObject.SetActive(false);
            refreshMission_btn.transform.Find("Image").gameObject.SetActive(false);
            refreshCount_txt.text = "今日刷新次数已用完";
            refreshMission_btn.transform.Find("Text").GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
            refreshMission_btn.transform.Find("Text").GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
            refreshMission_btn.transform.Find("Text").GetComponent<RectTransform>().offsetMax = new Vector2(0, 20);
            return;
        }
        if (SchoolManager.Instance.GetRefreshTaskRestTime() <= 0)
        {
            cutdown_txt.gameObject.SetActive(false);
            refreshMission_btn.transform.Find("Image").gameObject.SetActive(false);
            refreshMission_btn.transform.Find("Text").GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
            refreshMission_btn.transform.Find("Text").GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
            refreshMission_btn.transform.Find("Text").GetComponent<RectTransform>().offsetMax = new Vector2(0, 20);
        }
        else
        {
            cutdown_txt.gameObject.SetActive(true);
            refreshMission_btn.transform.Find("Image").gameObject.SetActive(true);
            refreshMission_btn.transform.Find("Text").GetComponent<Text>().alignment = TextAnchor.MiddleRight;
            refreshMission_btn.transform.Find("Text").GetComponent<RectTransform>().offsetMin = new Vector2(0.5f, 0);
            refreshMission_btn.transform.Find("Text").GetComponent<RectTransform>().offsetMax = new Vector2(-21.5f, 35);
        }
        // Reached only when refreshes remain, and the timer text is set even while the timer
        // object is hidden.
        cutdown_txt.text = Utils.GetTimeString(SchoolManager.Instance.GetRefreshTaskRestTime());
    }

    public override void OnView()
    {
        base.OnView();
        // While this screen is open, the root CanvasScaler matches width (0); OnDisview sets it
        // back to height (1).
        UIMgr.Instance.UIRoot.GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
        // The battle stays paused until OnDisview resumes it.
        GameManager.Instance.PauseBattle();

    }

    public override void OnDisview()
    {
        base.OnDisview();
        UIMgr.Instance.UIRoot.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
        GameManager.Instance.ResumeBattle();
    }
}
