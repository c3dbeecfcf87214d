/*
 * Drives one row of the school mission list. Each frame it reads the saved mission entry and the
 * remaining time from SchoolManager, then shows either a countdown with an ad button or a collect
 * button. Collecting passes the row's indices and object to the award panel of the UI_SchoolMain
 * in the scene. A finished ad only raises the saved ad-watch count.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UI_MissionItem : MonoBehaviour {

    public bool isTask;
    public Text cutdown_txt;
    public Image item_img;
    public Text item_txt;
    public Button get_btn;
    public Button reduceTime_btn;
    public int missionListIndex;
    public int missionIndex;//分组中每个的区别序号
    private SchoolData data;
    private SchoolSavaData saveData;

	// Use this for initialization
	void Awake () {
        // Config and save data are cached once. missionListIndex and missionIndex must be set
        // before the first Update, because every frame indexes with them.
        data = MonoSinglton<SchoolManager>.Instance.data;
        saveData = MonoSinglton<GameManager>.Instance.GetAdditionData().schoolData;
        reduceTime_btn.onClick.AddListener(() => { OnReduceTimeButtonDown(); });
        get_btn.onClick.AddListener(() => { OnGetButtonDown(); });
	}

    // Update is called once per frame
    void Update () {
        // Entries that are not tasks only get their label set; button visibility is left as it
        // was.
        if (!saveData.eachMissionInfo[missionListIndex].isTask)
        {
            cutdown_txt.transform.Find("txt").GetComponent<Text>().text = "任务时间";
            return;
        }
        // A remaining time of zero or less means the task is finished: the countdown and speed-up
        // button are hidden and the collect button is shown.
        if (MonoSinglton<SchoolManager>.Instance.GetTaskRestTime(missionListIndex, missionIndex) <= 0)
        {
            cutdown_txt.gameObject.SetActive(false);
            reduceTime_btn.gameObject.SetActive(false);
            get_btn.gameObject.SetActive(true);
            cutdown_txt.text = "";
        }
        else
        {
            cutdown_txt.gameObject.SetActive(true);
            reduceTime_btn.gameObject.SetActive(true);
            get_btn.gameObject.SetActive(false);
            cutdown_txt.text = Utils.GetTimeString(MonoSinglton<SchoolManager>.Instance.GetTaskRestTime(missionListIndex, missionIndex));

            cutdown_txt.transform.Find("txt").GetComponent<Text>().text = "进行中";
        }
    }

    public void OnGetButtonDown()
    {
        var awardInfoPanel = UnityEngine.Object.FindObjectOfType<UI_SchoolMain>().awardInfoPanel;
        awardInfoPanel.SetActive(true);
        awardInfoPanel.GetComponent<UI_AwardInfo>().SetAwardInfo(missionListIndex, missionIndex,gameObject);
    }

    public void OnReduceTimeButtonDown()
    {
        if (!GDTAD.couldShow())
        {
            UI_Tips.ShowTips("看广告功能暂时无法使用",0,1.5f,false);
            return;
        }
        // The callback is assigned before the ad is shown, and an ad that is not completed changes
        // nothing.
        GDTAD.ADFinishCallBack = (bool adComplete) => {
            if (!adComplete)
            {
                return;
            }
            saveData.eachMissionInfo[missionListIndex].watchAdCount++;
        };
        GDTAD.ShowReward("missionItem");
    }
}
