/*
 * Shows and pays out the reward of a finished school mission. SetAwardInfo fills the panel from
 * the mission's config entry (data.mission[missionIndex]) and its saved active entry
 * (eachMissionInfo[missionListIndex]). It adds one head icon per assigned disciple and reports the
 * reward through Tea.onEvent. OnConfirmButtonDown grants the reward and experience, removes the
 * mission from UI_SchoolMain.missionList and the save, then renumbers and rebinds the remaining
 * rows and saves. SetAwardInfo must run first, since confirm uses the indices and row it stores.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class UI_AwardInfo : MonoBehaviour
{
    /// <summary>
    /// 确定按钮
    /// </summary>
    public Button confirm_btn;


    public Transform headiconParent;

    public Transform addExpParent;

    public Text addTotalExp_txt;

    public Image item_img;

    public Text item_txt;

    public Text addCoin_txt;

    public Text addMat_txt;

    public Text itemCount_txt;

    /// <summary>
    /// Position in the saved active-mission list and in UI_SchoolMain.missionList, unlike
    /// missionIndex, which indexes the mission config.
    /// </summary>
    private int missionListIndex;

    private int missionIndex;

    private GameObject missionItem;

    private void Awake()
    {
        confirm_btn.onClick.AddListener(() => { this.OnConfirmButtonDown(); });
    }

    public void SetAwardInfo(int missionListIndex, int missionIndex, GameObject missionItem)
    {
        SchoolData data = SchoolManager.Instance.data;
        SchoolSavaData missionSaveData = GameManager.Instance.GetAdditionData().schoolData;
        this.missionListIndex = missionListIndex;
        this.missionIndex = missionIndex;
        this.missionItem = missionItem;
        int addTotalExp = data.mission[missionIndex].addTotalExp;
        int addExp = data.mission[missionIndex].addExp;
        int discipleCount = missionSaveData.eachMissionInfo[missionListIndex].discipleIndexList.Count;
        int coin = data.mission[missionIndex].goldCount;
        int mat = data.mission[missionIndex].matCount;
        // One head icon per assigned disciple; OnConfirmButtonDown clears them.
        for (int i = 0; i < discipleCount; i++)
        {
            int index = missionSaveData.eachMissionInfo[missionListIndex].discipleIndexList[i];
            string name = data.disciple[index].name;
            Sprite sprite = data.disciple[index].headicon;
            GameObject imgItem = Instantiate(Resources.Load<GameObject>("Prefabs/UI/HeadIcon_img"));
            imgItem.transform.SetParent(headiconParent);
            imgItem.transform.localScale = Vector3.one;
            imgItem.GetComponentInChildren<Text>().text = name;
            imgItem.GetComponentInChildren<Image>().sprite = sprite;
        }


        // The first discipleCount children show per-disciple experience and the rest are blanked,
        // e.g. 2 disciples with 4 slots leave slots 2 and 3 empty.
        for (int i = 0; i < addExpParent.childCount; i++)
        {
            Text text = addExpParent.GetChild(i).GetComponent<Text>();
            if (i <= discipleCount - 1)
            {
                text.text = string.Format("经验+{0}", addExp);
            }
            else
            {
                text.text = "";
            }
        }

        addTotalExp_txt.text = string.Format("声望+{0}", addTotalExp);

        // Amount sent with the event; stays 0 for missions with no reward.
        int allAddCount = 0;

        if (data.mission[missionIndex].itemType == ItemType.Skill)
        {
            addCoin_txt.gameObject.SetActive(false);
            addMat_txt.gameObject.SetActive(false);
            item_img.gameObject.SetActive(true);
            int skillCount = data.mission[missionIndex].skillCount;
            allAddCount = skillCount;
            SkillGroupData.GroupType bigType = data.mission[missionIndex].skillType_big;
            // skillType_small is reduced by 1 before indexing the skill group, matching
            // OnConfirmButtonDown.
            int smallType = data.mission[missionIndex].skillType_small - 1;
            item_img.sprite = GameManager.Instance.GetSkillGroup(bigType).GetIcon(smallType);
            item_txt.text = GameManager.Instance.GetSkillGroup(bigType).GetSingleSkillData(smallType).skillData.skillName;
            itemCount_txt.text = skillCount.ToString();
        }
        else if (data.mission[missionIndex].itemType == ItemType.Equip)
        {
            addCoin_txt.gameObject.SetActive(false);
            addMat_txt.gameObject.SetActive(false);
            item_img.gameObject.SetActive(true);
            int equipCount = data.mission[missionIndex].equipCount;
            allAddCount = equipCount;
            string uid = data.mission[missionIndex].equipIdentity;
            QualityLevel lv = data.mission[missionIndex].equipLevel;
            // Built only to look up the icon for the configured quality; confirm builds the
            // granted item the same way.
            PlayerEquipment playerEquipment = new PlayerEquipment(uid, lv, 1);
            item_img.sprite = playerEquipment.equipmentData.FindQualityByLevel(lv).icon;
            item_txt.text = "";
            itemCount_txt.text = equipCount.ToString();
        }
        else if (data.mission[missionIndex].itemType == ItemType.Gold)
        {
            addMat_txt.gameObject.SetActive(false);
            addCoin_txt.text = string.Format("元宝+{0}", coin);
            addCoin_txt.gameObject.SetActive(true);
            item_img.gameObject.SetActive(false);
            item_txt.text = "";
            allAddCount = coin;
        }
        else if (data.mission[missionIndex].itemType == ItemType.Mat)
        {
            addCoin_txt.gameObject.SetActive(false);
            addMat_txt.text = string.Format("铁块+{0}", mat);
            addMat_txt.gameObject.SetActive(true);
            item_img.gameObject.SetActive(false);
            item_txt.text = "";
            allAddCount = mat;
        }
        else if (data.mission[missionIndex].itemType == ItemType.None)
        {
            addCoin_txt.gameObject.SetActive(false);
            addMat_txt.gameObject.SetActive(false);
            item_img.gameObject.SetActive(false);
            item_txt.text = "";
        }

        string key = "school_task_finish";
        Dictionary<string, object> attrDict = new Dictionary<string, object>();
        attrDict.Add("reward_type", data.mission[missionIndex].itemType.ToString());
        attrDict.Add("reward_number", allAddCount);
        Tea.onEvent(key, attrDict);
    }

    public void OnConfirmButtonDown()
    {
        SchoolData data = SchoolManager.Instance.data;
        SchoolSavaData missionSaveData = GameManager.Instance.GetAdditionData().schoolData;
        // Grants the reward SetAwardInfo showed; None grants nothing.
        if (data.mission[missionIndex].itemType == ItemType.Skill)
        {
            SkillGroupData.GroupType bigType = data.mission[missionIndex].skillType_big;
            int smallType = data.mission[missionIndex].skillType_small - 1;
            int skillCount = data.mission[missionIndex].skillCount;
            GameManager.Instance.GetSkillGroup(bigType).GainMat(smallType, skillCount);
        }
        else if (data.mission[missionIndex].itemType == ItemType.Equip)
        {
            string uid = data.mission[missionIndex].equipIdentity;
            QualityLevel lv = data.mission[missionIndex].equipLevel;
            PlayerEquipment playerEquipment = new PlayerEquipment(uid, lv, 1);
            int equipCount = data.mission[missionIndex].equipCount;
            // The same PlayerEquipment instance is passed to GainEquipment equipCount times.
            for (int i = 0; i < equipCount; i++)
            {
                GameManager.Instance.GainEquipment(playerEquipment);
            }
        }
        else if (data.mission[missionIndex].itemType == ItemType.Gold)
        {
            int coinCount = data.mission[missionIndex].goldCount;
            GameManager.Instance.GainCoin(coinCount, "schoolTask");
        }
        else if (data.mission[missionIndex].itemType == ItemType.Mat)
        {
            int matCount = data.mission[missionIndex].matCount;
            GameManager.Instance.GainEquipMat(matCount, "schoolTask");
        }
        int totalExp = data.mission[missionIndex].addTotalExp;
        int exp = data.mission[missionIndex].addExp;
        int discipleCount = missionSaveData.eachMissionInfo[missionListIndex].discipleIndexList.Count;
        for (int i = 0; i < discipleCount; i++)
        {
            int disciplenIndex = missionSaveData.eachMissionInfo[missionListIndex].discipleIndexList[i];
            missionSaveData.discipleSavaData[disciplenIndex].exp += exp;
            missionSaveData.discipleSavaData[disciplenIndex].state = 1;      
        }
        missionSaveData.totalExp += totalExp;

        // DestroyImmediate empties headiconParent at once, so the next SetAwardInfo starts from an
        // empty parent.
        for (int i = headiconParent.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(headiconParent.GetChild(i).gameObject);
        }
        this.gameObject.SetActive(false);
        // Destroyed immediately so content's children already match the trimmed save list in the
        // loops below; both lists lose the same index and must stay parallel.
        DestroyImmediate(missionItem);
        GameObject.FindObjectOfType<UI_SchoolMain>().missionList.RemoveAt(missionListIndex);
        missionSaveData.eachMissionInfo.RemoveAt(missionListIndex);
        GameObject.FindObjectOfType<UI_SchoolMain>().RefreshSchoolPanel();
        int missionCount = missionSaveData.eachMissionInfo.Count;
        var content = GameObject.Find("MissionPanel").gameObject.GetComponentInChildren<ScrollRect>().content;
        // Rows past the removed one shift down by one, e.g. removing index 1 of 3 turns the row
        // holding 2 into 1.
        for (int i = missionSaveData.eachMissionInfo.Count - 1; i >= 0; i--)
        {
            if (content.GetChild(i).GetComponentInChildren<UI_MissionItem>().missionListIndex >= missionListIndex)
            {
                content.GetChild(i).GetComponentInChildren<UI_MissionItem>().missionListIndex -= 1;
            }
        }
        // Dispatch buttons are rebound to each row's new position; itemIndex and cutMissionIndex
        // are per-iteration copies, so each closure keeps its own values.
        for (int i = 0; i < missionSaveData.eachMissionInfo.Count; i++)
        {
            Button dispatch_btn = content.GetChild(i).Find("Dispatch_btn").GetComponent<Button>();
            dispatch_btn.onClick.RemoveAllListeners();
            var cutMissionIndex = content.GetChild(i).GetComponentInChildren<UI_MissionItem>().missionIndex;
            var itemIndex = i;
            dispatch_btn.onClick.AddListener(() => { SchoolManager.Instance.OnDispatchButtonDown(itemIndex, cutMissionIndex); });
        }
        SchoolManager.SetContentSize(content, missionCount);
        GameManager.Instance.Save();
    }
}
