/*
 * Lets the player pick up to three disciples for one school mission and send them off.
 * missionDiscipleIndex holds one entry per mission slot, either a disciple index or -1 for empty,
 * and every method reads or rewrites it. RefreshChooseDisciplePanel puts a chosen disciple into
 * the first free slot, and OnHeadiconItemDown takes one back out and rebuilds its list entry. Both
 * redraw the slot icons and the summed power against the mission's requirement. OnBeginButtonDown
 * commits the filled slots to the saved mission data only when that sum reaches the requirement.
 * The slot widgets are found by name under UI_ChooseDisciplePanel(Clone), which must exist in the
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class UI_ChooseDisciple : MonoBehaviour
{

    /// <summary>
    /// Index into the mission configuration. It must be set before Start runs, since Start reads
    /// it.
    /// </summary>
    [HideInInspector]
    public int missionIndex;

    public Button begin_btn;
    public Button close_btn;
    /// <summary>
    /// Index of the saved per-mission record that the send-off writes into.
    /// </summary>
    public int missionListIndex;
    public List<int> missionDiscipleIndex;
    void Awake()
    {
        begin_btn.onClick.AddListener(() =>
        {
            OnBeginButtonDown();
        });
        close_btn.onClick.AddListener(() =>
        {
            OnCloseButtonDown();
        });
    }
    void Start()
    {

        SchoolManager mgr = MonoSinglton<SchoolManager>.Instance;

        int missionPerson = mgr.data.mission[missionIndex].missionPerson;

        // One -1 entry per required person; any count other than 1, 2 or 3 leaves the list as it
        // was serialized.
        switch (missionPerson)
        {
            case 1:
                missionDiscipleIndex = new List<int>() { -1 };
                break;
            case 2:
                missionDiscipleIndex = new List<int>() { -1, -1 };
                break;
            case 3:
                missionDiscipleIndex = new List<int>() { -1, -1, -1 };
                break;
        }
    }
    public void RefreshChooseDisciplePanel(int missionListIndex, int missionIndex, int discipleIndex, GameObject freeDiscipleItem)
    {
        var schoolData = MonoSinglton<SchoolManager>.Instance.data;
        var data = MonoSinglton<GameManager>.Instance.GetAdditionData().schoolData;

        // Fills only the first empty slot; if all slots are taken, the disciple is not placed.
        for (int i = 0; i < missionDiscipleIndex.Count; i++)
        {
            if (missionDiscipleIndex[i] == -1)
            {
                missionDiscipleIndex[i] = discipleIndex;
                break;
            }
        }
        GameObject orignMissionItem = GameObject.Find("UI_ChooseDisciplePanel(Clone)").transform.Find("UI_MissionItem").gameObject;
        Transform missionPerson = orignMissionItem.transform.Find("MissionPerson").transform;
        Text needFighting_txt = orignMissionItem.transform.Find("NeedFighting_txt").GetComponent<Text>();
        Button begin_btn = orignMissionItem.transform.Find("Begin_btn").GetComponent<Button>();

        int needFighting = schoolData.mission[missionIndex].needFighting;
        int fighting = 0;

        // Slot i in the list is shown by child i of MissionPerson, so that object needs at least
        // as many children as there are slots.
        for (int i = 0; i < missionDiscipleIndex.Count; i++)
        {
            Image headicon = missionPerson.GetChild(i).GetComponent<Image>();
            if (missionDiscipleIndex[i] == -1)
            {
                headicon.GetComponentInChildren<Text>().text = "";
            }
            else
            {
                int index_index = missionDiscipleIndex[i];
                headicon.sprite = schoolData.disciple[index_index].headicon;
                headicon.GetComponentInChildren<Text>().text = schoolData.disciple[index_index].name;
            }
        }
        // One disciple's power is initFighting + level * addFighting, e.g. 100 + 3 * 20 = 160,
        // summed over the filled slots.
        for (int i = 0; i < missionDiscipleIndex.Count; i++)
        {
            if (missionDiscipleIndex[i] != -1)
            {
                var index = missionDiscipleIndex[i];
                int level = data.discipleSavaData[index].level;
                fighting += (schoolData.disciple[index].initFighting + level * schoolData.disciple[index].addFighting);
            }
        }
        // Shown as current/required, e.g. "160/200".
        needFighting_txt.text = string.Format("{0}/{1}", fighting, needFighting);

        // Destroys the list entry that was clicked, since the disciple now sits in a slot.
        UnityEngine.Object.Destroy(freeDiscipleItem);
        for (int i = 0; i < missionDiscipleIndex.Count; i++)
        {
            var headicon = missionPerson.GetChild(i);
            Button button = headicon.GetComponent<Button>();
            // Empty slots get a disabled button. Filled ones drop old listeners before adding one,
            // so a click fires a single handler that frees that slot.
            if (missionDiscipleIndex[i] == -1)
            {
                button.enabled = false;
            }
            else
            {
                button.enabled = true;
                // Copies the slot index so each listener keeps its own value.
                var index = i;
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() =>
                {
                    OnHeadiconItemDown(missionListIndex, index);
                });
            }
        }

    }

    public void OnBeginButtonDown()
    {
        var schoolData = MonoSinglton<SchoolManager>.Instance.data;
        var data = MonoSinglton<GameManager>.Instance.GetAdditionData().schoolData;
        int needFighting = schoolData.mission[missionIndex].needFighting;

        Dictionary<string, object> props = new Dictionary<string, object>()
        {
            {"reward_type",schoolData.mission[missionIndex].itemType.ToString()}
        };
        // Sends an analytics event with the mission's reward type before any checks, so it is sent
        // even when the send-off is refused.
        Tea.onEvent("school_task_start", props);

        int fightingLast = 0;
        for (int i = 0; i < missionDiscipleIndex.Count; i++)
        {
            if (missionDiscipleIndex[i] != -1)
            {
                var index = missionDiscipleIndex[i];
                int level = data.discipleSavaData[index].level;
                fightingLast += (schoolData.disciple[index].initFighting + level * schoolData.disciple[index].addFighting);
            }
        }

        int discipleNum = 0;
        for (int i = 0; i < missionDiscipleIndex.Count; i++)
        {
            if (missionDiscipleIndex[i] != -1)
            {
                discipleNum += 1;
            }
        }
        // With no disciple assigned, this stops with a popup before the power check.
        if (discipleNum == 0)
        {
            Utils.ShowSignPopups("当前没有选派弟子");
            return;
        }
        // Power equal to the requirement is enough.
        if (fightingLast >= needFighting)
        {
            for (var i = 0; i < missionDiscipleIndex.Count; i++)
            {
                if (missionDiscipleIndex[i] != -1)
                {
                    data.eachMissionInfo[missionListIndex].discipleIndexList.Add(missionDiscipleIndex[i]);
                    var discipleIndex = missionDiscipleIndex[i];
                    // State 2 marks the disciple as away on this mission.
                    data.discipleSavaData[discipleIndex].state = 2;
                }
            }
            data.eachMissionInfo[missionListIndex].isTask = true;
            data.eachMissionInfo[missionListIndex].missionState = 1;
            // Start time is taken from the unbiased clock and stored as its ToBinary value written
            // as a decimal string.
            data.eachMissionInfo[missionListIndex].missionBeginTime = UnbiasedTime.Instance.Now().ToBinary().ToString();
            // Saves before closing the panel and refreshing the mission list.
            MonoSinglton<GameManager>.Instance.Save();
            OnCloseButtonDown();
            MonoSinglton<SchoolManager>.Instance.RefreshMissionPanel();

            MonoSinglton<DailyMissionManager>.Instance.UpdateMissionCounter(DailyMissionType.SendSchoolStd);
            return;
        }
        // Reached only when the summed power falls short.
        Utils.ShowSignPopups("战力不足");
    }

    private void OnCloseButtonDown()
    {
        Destroy(this.gameObject);
    }

    public void OnHeadiconItemDown(int missionListIndex, int headiconIndex)
    {

        var discipleIndex = missionDiscipleIndex[headiconIndex];
        // Frees the slot before recomputing, so the removed disciple no longer counts toward
        // power.
        missionDiscipleIndex[headiconIndex] = -1;

        var schoolData = MonoSinglton<SchoolManager>.Instance.data;
        var data = MonoSinglton<GameManager>.Instance.GetAdditionData().schoolData;
        GameObject orignMissionItem = GameObject.Find("UI_ChooseDisciplePanel(Clone)").transform.Find("UI_MissionItem").gameObject;
        Transform missionPerson = orignMissionItem.transform.Find("MissionPerson").transform;
        Text needFighting_txt = orignMissionItem.transform.Find("NeedFighting_txt").GetComponent<Text>();
        Button begin_btn = orignMissionItem.transform.Find("Begin_btn").GetComponent<Button>();

        int needFighting = schoolData.mission[missionIndex].needFighting;
        int fighting = 0;

        for (int i = 0; i < missionDiscipleIndex.Count; i++)
        {
            Image headicon = missionPerson.GetChild(i).GetComponent<Image>();
            if (missionDiscipleIndex[i] == -1)
            {
                // Empty slots get the placeholder person icon back; filled slots keep their icons.
                headicon.sprite = Resources.Load<Sprite>("UI/Guild/UI_Guild_icon_person");
                headicon.GetComponentInChildren<Text>().text = "";
            }
        }
        for (int i = 0; i < missionDiscipleIndex.Count; i++)
        {
            if (missionDiscipleIndex[i] != -1)
            {
                var index = missionDiscipleIndex[i];
                int level = data.discipleSavaData[index].level;
                fighting += (schoolData.disciple[index].initFighting + level * schoolData.disciple[index].addFighting);
            }
        }
        needFighting_txt.text = string.Format("{0}/{1}", fighting, needFighting);
        // Returns the removed disciple to the list of free disciples.
        AddFreeDiscipleItem(missionListIndex, discipleIndex);

    }

    private void AddFreeDiscipleItem(int missionListIndex, int discipleIndex)
    {
        var schoolData = MonoSinglton<SchoolManager>.Instance.data;
        Transform missionPerson = GameObject.Find("UI_ChooseDisciplePanel(Clone)").transform.Find("UI_MissionItem").gameObject//原UI_MissionItem 克隆
            .gameObject.transform.Find("MissionPerson").transform;

        Transform contentTrans = GetComponentInChildren<ScrollRect>().content;
        // The new entry goes into this panel's own scroll list content.
        GameObject freeDiscipleItem = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UI/UI_DiscipleItem_Free"), contentTrans);//未派遣弟子
        Image headicon = freeDiscipleItem.transform.Find("HeadIcon_img").GetComponent<Image>();

        freeDiscipleItem.transform.SetParent(contentTrans);
        freeDiscipleItem.transform.localScale = Vector3.one;

        // SchoolManager fills the entry's fields for this disciple; a later click on the entry
        // passes the entry itself to SchoolManager.OnDiscipleItemDown.
        MonoSinglton<SchoolManager>.Instance.SetDiscipleData(freeDiscipleItem, discipleIndex, true);

        headicon.sprite = schoolData.disciple[discipleIndex].headicon;

        freeDiscipleItem.GetComponent<Button>().onClick.AddListener(() =>
        {
            MonoSinglton<SchoolManager>.Instance.OnDiscipleItemDown(missionListIndex, discipleIndex, freeDiscipleItem);
        });

        // Same slot button rewiring as in RefreshChooseDisciplePanel, now reflecting the freed
        // slot.
        for (int i = 0; i < missionDiscipleIndex.Count; i++)
        {
            var headicon1 = missionPerson.GetChild(i);
            Button button = headicon1.GetComponent<Button>();
            if (missionDiscipleIndex[i] == -1)
            {
                button.enabled = false;
            }
            else
            {
                button.enabled = true;
                var index = i;
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() =>
                {
                    OnHeadiconItemDown(missionListIndex, index);
                });
            }
        }
    }
}
