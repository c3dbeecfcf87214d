/*
 * Builds the sect screen from two sources: the static SchoolData asset and the saved school
 * record. It fills disciple cards and mission cards, creates random new missions, and handles the
 * recruit, upgrade, dispatch and disciple-pick buttons. Awake loads the asset into data and Start
 * caches the saved record in saveData, so methods that read that field need Start to have run.
 * SetDiscipleData and the first SetMissionData overload fetch the record themselves. Button
 * handlers change the saved record, call GameManager.Instance.Save, then rebuild the open panels.
 * The timer methods turn stored DateTime binary strings and UnbiasedTime.Instance.Now into
 * remaining seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Music;
using System;
using LitJson;

/// <summary>
/// Cards and panels are found by fixed child names and by the scene names UI_SchoolMain(Clone) and
/// UI_ChooseDisciplePanel(Clone). Renaming a prefab child or a panel prefab makes those lookups
/// fail with a null reference.
/// </summary>
public class SchoolManager : MonoSinglton<SchoolManager>
{
    /// <summary>
    /// Holds the static disciple and mission tables, indexed by disciple index and mission index,
    /// plus the mission-count, countdown and ad-reduction settings. If the asset is missing,
    /// Resources.Load returns null and every table lookup below throws.
    /// </summary>
    public SchoolData data;

    /// <summary>
    /// Cached saved progress: per-disciple level, exp and state, total exp, the mission list and
    /// the refresh countdown start. The state values used below are 0 unrecruited, 1 free and 2 on
    /// a mission.
    /// </summary>
    SchoolSavaData saveData;

    public override void Awake()
    {
        // The path is relative to a Resources folder; Awake runs before Start, so the tables are
        // ready before the saved record is fetched.
        data = Resources.Load<SchoolData>("Config/School/SchoolData");
    }

    private void Start()
    {
        // GameManager must already hold its addition data here; any method below that reads this
        // field before Start returns sees null.
        saveData = GameManager.Instance.GetAdditionData().schoolData;
    }

    /// <summary>
    /// Fills one disciple card; discipleIndex indexes both data.disciple and the saved
    /// discipleSavaData, so the two arrays must line up. With isFreeDisciple true the card is the
    /// compact pick-list variant: only the name, level, fighting and skill texts are set, and no
    /// sprite, state, recruit or upgrade part is touched, so that prefab need not contain them.
    /// </summary>
    public void SetDiscipleData(GameObject item,int discipleIndex,bool isFreeDisciple=false)
    {
        //初始化组件
        SchoolSavaData saveData = GameManager.Instance.GetAdditionData().schoolData;
        // A local saveData declared just above shadows the field; the recruit and upgrade closures
        // below capture that local. The state, recruit and upgrade components stay null on free
        // cards because they are looked up only for the full card.
        Image icon_img = null;
        Image state_img = null;
        Text name_txt = null;
        Text level_txt = null;
        Text fighting_txt = null;
        Text info_txt = null;
        Text unlockLevel_txt = null;
        Text state_txt = null;
        Text recruitInfo_txt = null;
        Text expInfo_txt = null;
        Button upgrade_btn = null;
        Button recruit_btn = null;

        // Transform.Find returns null for a missing child name, so each of these lines throws if
        // the prefab lacks that child.
        icon_img = item.transform.Find("HeadIcon_img").GetComponent<Image>();
        name_txt = item.transform.Find("Name_txt").GetComponent<Text>();
        level_txt = item.transform.Find("Level_txt").GetComponent<Text>();
        fighting_txt = item.transform.Find("Fighting_txt").GetComponent<Text>();
        info_txt = item.transform.Find("Info_txt").GetComponent<Text>();
        // Looked up for both card kinds, so the free-disciple prefab must also contain
        // UnlockLevel_txt, although its text is set only on the full card.
        unlockLevel_txt = item.transform.Find("UnlockLevel_txt").GetComponent<Text>();
        if (!isFreeDisciple)
        {
            state_img = item.transform.Find("State").GetComponent<Image>();
            state_txt = item.transform.Find("State").Find("State_txt").GetComponent<Text>();
            recruitInfo_txt = item.transform.Find("RecruitInfo_txt").GetComponent<Text>();
            expInfo_txt = item.transform.Find("ExpInfo_txt").GetComponent<Text>();
            upgrade_btn = item.transform.Find("Upgrade_btn").GetComponent<Button>();
            recruit_btn = item.transform.Find("Recruit_btn").GetComponent<Button>();
        }
        //获取数据
        Sprite headIcon = data.disciple[discipleIndex].headicon;
        // The unlock icon stands in for the head icon until the disciple is recruited. On free
        // cards neither sprite is assigned here, and RefreshFreeDisciplePanel sets the head icon
        // afterwards.
        Sprite unlockIcon = data.disciple[discipleIndex].unlockIcon;
        string name = data.disciple[discipleIndex].name;
        // recruitExp is the total sect exp that must be reached before the recruit button turns
        // on.
        int requireExp = data.disciple[discipleIndex].recruitExp;
        int level = saveData.discipleSavaData[discipleIndex].level;
        // Fighting grows linearly with level: initFighting 100, addFighting 20 and level 3 give
        // 100 + 3 * 20 = 160. The mission methods below use the same formula when summing a team.
        int fighting = data.disciple[discipleIndex].initFighting + level * data.disciple[discipleIndex].addFighting;
        // The next-level threshold is level times addExp, so level 3 with addExp 50 needs 150. A
        // level of 0 makes the threshold 0, and any stored exp then passes the upgrade check.
        int exp = level * data.disciple[discipleIndex].addExp;
        // State 0 selects the recruit layout and any other value the recruited layout; the switch
        // at the end sets texts only for 0, 1 and 2.
        int state = saveData.discipleSavaData[discipleIndex].state;
        //更新UI
        name_txt.text = name;
        level_txt.text = string.Format("等级：{0}",level);
        fighting_txt.text = string.Format("战力：{0}",fighting);
        // Skill text comes from GetSkillInfo. On the full card it is dimmed unless the disciple is
        // recruited and has reached unlockSkillLevel.
        info_txt.text = GetSkillInfo(discipleIndex);
        if (!isFreeDisciple)
        {
            unlockLevel_txt.text = string.Format("{0}级解锁",data.disciple[discipleIndex].unlockSkillLevel);
            //宗门没有此弟子
            if (state == 0)
            {
                // Unrecruited layout: the recruit price and recruit button replace the exp
                // progress, the state badge and the upgrade button.
                expInfo_txt.gameObject.SetActive(false);
                recruitInfo_txt.gameObject.SetActive(true);
                state_txt.transform.parent.gameObject.SetActive(false);
                upgrade_btn.gameObject.SetActive(false);
                recruit_btn.gameObject.SetActive(true);
                // Unrecruited cards are drawn half transparent, with faint skill text.
                item.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
                info_txt.color = new Color(0, 0, 0, 0.3f);
                // Recruiting is gated by total sect exp. For example, totalExp 500 against
                // recruitExp 300 gives the green, enabled button, while 200 gives the gray,
                // disabled one. The recruit handler only changes the state and does not subtract
                // anything from totalExp.
                if (saveData.totalExp >= requireExp)
                {
                    // Disabling the Button component stops clicks while the button stays visible;
                    // the sprite and Sign_img mark the two states.
                    recruit_btn.enabled = true;
                    recruit_btn.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/UI_button_green");
                    recruit_btn.transform.Find("Sign_img").gameObject.SetActive(true);
                }
                else
                {
                    recruit_btn.enabled = false;
                    recruit_btn.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/UI_button_gray");
                    recruit_btn.transform.Find("Sign_img").gameObject.SetActive(false);
                }
                icon_img.sprite = unlockIcon;
                // The same card object is refilled on every refresh, so old listeners are cleared
                // first; otherwise each refresh would add another recruit call per click.
                recruit_btn.onClick.RemoveAllListeners();
                // The closure captures discipleIndex and the local saveData, so the entries are
                // looked up again at click time.
                recruit_btn.onClick.AddListener(delegate() {
                    OnRecruitButtonDown(data.disciple[discipleIndex],saveData.discipleSavaData[discipleIndex]);
                });
            }
            //宗门有此弟子
            else
            {
                // Recruited layout, used for every nonzero state: exp progress, state badge and
                // upgrade button replace the recruit parts, at full opacity with the real head
                // icon.
                expInfo_txt.gameObject.SetActive(true);
                recruitInfo_txt.gameObject.SetActive(false);
                state_txt.transform.parent.gameObject.SetActive(true);
                upgrade_btn.gameObject.SetActive(true);
                recruit_btn.gameObject.SetActive(false);

                item.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                icon_img.sprite = headIcon;
                // Compares stored exp with the level-based threshold, while OnUpgradeButtonDown
                // spends that same amount from exp.
                if (saveData.discipleSavaData[discipleIndex].exp >= exp)
                {
                    // Same pattern as the recruit button, with a yellow sprite when stored exp
                    // meets the level threshold.
                    upgrade_btn.enabled = true;
                    upgrade_btn.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/UI_button_yellow");
                    upgrade_btn.transform.Find("Sign_img").gameObject.SetActive(true);
                }
                else
                {
                    upgrade_btn.enabled = false;
                    upgrade_btn.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/UI_button_gray");
                    upgrade_btn.transform.Find("Sign_img").gameObject.SetActive(false);
                }
                // With unlockSkillLevel 5, level 5 shows bright skill text with the hint hidden,
                // while level 4 shows dim text with the hint visible.
                if (saveData.discipleSavaData[discipleIndex].level >= data.disciple[discipleIndex].unlockSkillLevel)
                {
                    info_txt.color = new Color(0, 0, 0, 1f);
                    unlockLevel_txt.gameObject.SetActive(false);
                }
                else
                {
                    info_txt.color = new Color(0, 0, 0, 0.3f);
                    unlockLevel_txt.gameObject.SetActive(true);
                }
                // Cleared for the same reason as the recruit button's listeners.
                upgrade_btn.onClick.RemoveAllListeners();
                upgrade_btn.onClick.AddListener(delegate() {
                    // The closure also captures upgrade_btn, so the upgrade effect spawns on this
                    // card's button.
                    OnUpgradeButtonDown(data.disciple[discipleIndex], saveData.discipleSavaData[discipleIndex],upgrade_btn.gameObject);
                });
            }
            // A state other than 0, 1 or 2 leaves the price, progress and badge texts as they were
            // on the reused card.
            switch (state)
            {
                //未招募
                case 0:
                    // Shows the recruit price, for example X300 for recruitExp 300.
                    recruitInfo_txt.text = string.Format("X{0}",requireExp);
                    break;
                //已招募
                case 1:
                    // Shows progress as stored/required, for example 120/150 at level 3 with
                    // addExp 50.
                    expInfo_txt.text = string.Format("{0}/{1}",saveData.discipleSavaData[discipleIndex].exp,exp);
                    state_img.sprite = Resources.Load<Sprite>("UI/Guild/UI_Guild_person_free");
                    state_txt.text = "空闲中";
                    break;
                //任务中
                case 2:
                    expInfo_txt.text = string.Format("{0}/{1}", saveData.discipleSavaData[discipleIndex].exp, exp);
                    state_txt.text = "任务中";
                    state_img.sprite = Resources.Load<Sprite>("UI/Guild/UI_Guild_person_inMission");
                    break;
            }
        }
    }
    /// <summary>
    /// 设置任务的显示内容
    /// </summary>
    /// <param name="item">需要更新的任务</param>
    /// <param name="missionListIndex">该任务是第几个任务</param>
    public void SetMissionData(GameObject item, int missionListIndex)
    {
        //初始化变量
        SchoolSavaData saveData = GameManager.Instance.GetAdditionData().schoolData;
        // Fills a mission card from the saved entry at missionListIndex. Mission state 0 shows
        // only the dispatch button. Any other state shows the reduce-time button and leaves
        // get_btn as the prefab or an earlier fill left it.
        Button get_btn = item.transform.Find("Get_btn").GetComponent<Button>();
        Button dispatch_btn = item.transform.Find("Dispatch_btn").GetComponent<Button>();
        Button reduceTime_btn = item.transform.Find("ReduceTime_btn").GetComponent<Button>();
        Image missionName_img = item.transform.Find("MissionName").GetComponent<Image>();
        Text missionName_txt = item.transform.Find("MissionName").Find("MissionName_txt").GetComponent<Text>();
        Text needFighting_txt = item.transform.Find("NeedFighting_txt").GetComponent<Text>();
        Text missionTime_txt = item.transform.Find("MissionTime_txt").GetComponent<Text>();
        Image itemImage = item.transform.Find("Item_img").GetComponent<Image>();
        Text itemContent_txt = itemImage.transform.Find("Item_txt").GetComponent<Text>();
        Transform missionPerson_tr = item.transform.Find("MissionPerson").transform;
        Text itemCount_txt = itemImage.transform.Find("ItemCount_txt").GetComponent<Text>();
        // Two indices are in play here: missionListIndex is the slot in eachMissionInfo, and
        // missionIndex is the row in data.mission read from that slot.
        int missionIndex = saveData.eachMissionInfo[missionListIndex].missionIndex;
        string missionName = data.mission[missionIndex].missionName;
        int missionPerson = data.mission[missionIndex].missionPerson;
        int sumFighting = 0;
        int needFighting = data.mission[missionIndex].needFighting;
        // This is the mission's full configured time; GetTaskRestTime computes the running
        // countdown.
        long taskTime = data.mission[missionIndex].time;
        

        //设置该任务样式
        if (saveData.eachMissionInfo[missionListIndex].missionState == 0)
        {
            dispatch_btn.gameObject.SetActive(true);
            reduceTime_btn.gameObject.SetActive(false);
            get_btn.gameObject.SetActive(false);
            missionName_img.sprite = Resources.Load<Sprite>("UI/Guild/UI_Guild_frame_miss_2");
        }
        else
        {
            dispatch_btn.gameObject.SetActive(false);
            reduceTime_btn.gameObject.SetActive(true);
            missionName_img.sprite = Resources.Load<Sprite>("UI/Guild/UI_Guild_frame_miss_1");
        }
        missionName_txt.text = missionName;
        //计算当前战力
        for (int i = 0; i < saveData.eachMissionInfo[missionListIndex].discipleIndexList.Count; i++)
        {
            // The team's fighting is the sum over its members. For example, members at 160 and 90
            // show as 250/300 against needFighting 300.
            int discipleIndex = saveData.eachMissionInfo[missionListIndex].discipleIndexList[i];
            int level = saveData.discipleSavaData[discipleIndex].level;
            int fighting = data.disciple[discipleIndex].initFighting + level * data.disciple[discipleIndex].addFighting;
            sumFighting += fighting;
        }
        needFighting_txt.text = string.Format("{0}/{1}", sumFighting, needFighting);
        missionTime_txt.text = string.Format("{0}",Utils.GetTimeString(taskTime));
        //复制人物样式
        if (missionPerson_tr.childCount != missionPerson)
        {
            // Slots are built when the MissionPerson child count differs from missionPerson, and
            // only relabelled otherwise. On a build, missionPerson slots are instantiated: the
            // first currentCount get member names and the rest get empty text. So missionPerson 3
            // with 2 members gives two named slots and one blank one.
            int currentCount = saveData.eachMissionInfo[missionListIndex].discipleIndexList.Count;
            for (int i = 0; i < missionPerson; i++)
            {
                var x = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/UI/HeadIcon_img"));
                x.transform.SetParent(missionPerson_tr);
                x.transform.localScale = Vector3.one;
                // i <= currentCount - 1 means i < currentCount; with an empty team the bound is -1
                // and every slot is blank.
                if (i <= currentCount-1)
                {
                    var discipleIndex = saveData.eachMissionInfo[missionListIndex].discipleIndexList[i];
                    x.GetComponentInChildren<Text>().text = data.disciple[discipleIndex].name;
                }
                else
                {
                    x.GetComponentInChildren<Text>().text = "";
                }
            }
        }
        else
        {
            // The relabel path calls GetChild(i) for each member, so MissionPerson must hold at
            // least as many children as the team; GetChild throws otherwise.
            int count = saveData.eachMissionInfo[missionListIndex].discipleIndexList.Count;
            for (int i = 0; i < count; i++)
            {
                GameObject cur = (GameObject)missionPerson_tr.GetChild(i).gameObject;
                int discipleIndex = saveData.eachMissionInfo[missionListIndex].discipleIndexList[i];
                cur.GetComponentInChildren<Text>().text = data.disciple[discipleIndex].name;
            }
        }
        // Runs after both slot paths, putting member head icons into the first numTeam slots.
        // Unused slots keep whatever sprite they had.
        int numTeam = saveData.eachMissionInfo[missionListIndex].discipleIndexList.Count; //弟子个数
        for (int i = 0; i < numTeam; ++i)
        {
            int index = saveData.eachMissionInfo[missionListIndex].discipleIndexList[i];
            missionPerson_tr.GetChild(i).GetComponent<Image>().sprite = data.disciple[index].headicon;
        }
        //道具信息更新
        if (data.mission[missionIndex].itemType == ItemType.Skill)//技能
        {
            int count = data.mission[missionIndex].skillCount;
            itemImage.gameObject.SetActive(true);
            // The skill reward is found in two steps: the group by skillType_big, then the entry
            // within that group by skillType_small.
            SkillGroupData.GroupType big = data.mission[missionIndex].skillType_big;
            // skillType_small is treated as one-based, so a value of 1 reads entry 0 of the group.
            int small = data.mission[missionIndex].skillType_small - 1;
            itemImage.sprite = GameManager.Instance.GetSkillGroup(big).GetIcon(small);
            itemContent_txt.text = GameManager.Instance.GetSkillGroup(big).GetSingleSkillData(small).skillData.skillName;
            itemCount_txt.text = "x " + count;
        }
        else if (data.mission[missionIndex].itemType == ItemType.Equip) //装备
        {
            int count = data.mission[missionIndex].equipCount;
            itemImage.gameObject.SetActive(true);
            string identify = data.mission[missionIndex].equipIdentity;
            QualityLevel level = data.mission[missionIndex].equipLevel;
            // A PlayerEquipment is built only to reach its equipmentData and look up the icon for
            // the configured quality. The shown count comes from equipCount, not from the 1 passed
            // here.
            PlayerEquipment equipment = new PlayerEquipment(identify, level, 1);
            itemImage.sprite = equipment.equipmentData.FindQualityByLevel(level).icon;
            itemContent_txt.text = "";
            itemCount_txt.text = "x " + count;
        }
        else if (data.mission[missionIndex].itemType == ItemType.Gold)//金币
        {
            int count = data.mission[missionIndex].goldCount;
            itemImage.gameObject.SetActive(true);
            itemImage.sprite = Resources.Load<Sprite>("UI/UI_NewSkill/UI_Gold");
            itemContent_txt.text = "";
            itemCount_txt.text = "x " + count;
        }
        else if (data.mission[missionIndex].itemType == ItemType.Mat)//材料
        {
            int count = data.mission[missionIndex].matCount;
            itemImage.gameObject.SetActive(true);
            itemImage.sprite = Resources.Load<Sprite>("UI/Equip/UI_Equip_icon_iron");
            itemContent_txt.text = "";
            itemCount_txt.text = "x " + count;
        }
        else if (data.mission[missionIndex].itemType == ItemType.None)//宗门任务添加失败
        {
            // ItemCount_txt is a child of the reward image, so hiding the image hides the count as
            // well.
            itemImage.gameObject.SetActive(false);
            itemContent_txt.text = "";
        }
        // Rebound on every fill so a click carries this card's current slot and mission row,
        // without listeners stacked from earlier fills.
        dispatch_btn.onClick.RemoveAllListeners();
        dispatch_btn.onClick.AddListener(delegate () {
            OnDispatchButtonDown(missionListIndex, missionIndex);
        });
    }

    /// <summary>
    /// Fills a card for an explicit missionIndex, while the team still comes from the saved entry
    /// at missionListIndex through the cached field, so Start must have run. It leaves the buttons
    /// and the name frame untouched and adds captions to the fighting and time texts. It only
    /// builds slots when the count differs, then sets head icons at the end.
    /// </summary>
    public void SetMissionData(GameObject item, int missionListIndex,int missionIndex)
    {
        Text missionName_txt = item.transform.Find("MissionName").Find("MissionName_txt").GetComponent<Text>();
        Text needFighting_txt = item.transform.Find("NeedFighting_txt").GetComponent<Text>();
        Text missionTime_txt = item.transform.Find("MissionTime_txt").GetComponent<Text>();
        Transform missionPerson_tr = item.transform.Find("MissionPerson").transform;
        Image itemImage = item.transform.Find("Item_img").GetComponent<Image>();
        Text itemContent_txt = itemImage.transform.Find("Item_txt").GetComponent<Text>();
        Text itemCount_txt  = itemImage.transform.Find("ItemCount_txt").GetComponent<Text>();
        string missionName = data.mission[missionIndex].missionName;
        int missionPerson = data.mission[missionIndex].missionPerson;
        int sumFighting = 0;
        int needFighting = data.mission[missionIndex].needFighting;
        long time = data.mission[missionIndex].time;
        missionName_txt.text = missionName;
        //计算当前战力
        for (int i = 0; i < saveData.eachMissionInfo[missionListIndex].discipleIndexList.Count; i++)
        {
            int discipleIndex = saveData.eachMissionInfo[missionListIndex].discipleIndexList[i];
            int level = saveData.discipleSavaData[discipleIndex].level;
            int fighting = data.disciple[discipleIndex].initFighting + level * data.disciple[discipleIndex].addFighting;
            sumFighting += fighting;
        }
        needFighting_txt.text = string.Format("战力需求\n{0}/{1}", sumFighting, needFighting);
        missionTime_txt.text = string.Format("任务时间 {0}", Utils.GetTimeString(time));
        //复制人物样式
        if (missionPerson_tr.childCount != missionPerson)
        {
            // Builds slots the same way as the other overload, naming the first currentCount and
            // leaving the rest blank.
            int currentCount = saveData.eachMissionInfo[missionListIndex].discipleIndexList.Count;
            for (int i = 0; i < missionPerson; i++)
            {
                var x = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/UI/HeadIcon_img"));
                x.transform.SetParent(missionPerson_tr);
                x.transform.localScale = Vector3.one;
                if (i <= currentCount-1)
                {
                    int discipleIndex = saveData.eachMissionInfo[missionListIndex].discipleIndexList[i];
                    x.GetComponentInChildren<Text>().text = data.disciple[discipleIndex].name;
                }
                else
                {
                    x.GetComponentInChildren<Text>().text = "";
                }
            }
        }
        //道具信息更新
        if (data.mission[missionIndex].itemType == ItemType.Skill)//技能
        {
            int count = data.mission[missionIndex].skillCount;
            itemImage.gameObject.SetActive(true);
            SkillGroupData.GroupType big = data.mission[missionIndex].skillType_big;
            int small = data.mission[missionIndex].skillType_small - 1;
            itemImage.sprite = GameManager.Instance.GetSkillGroup(big).GetIcon(small);
            itemContent_txt.text = GameManager.Instance.GetSkillGroup(big).GetSingleSkillData(small).skillData.skillName;
            itemCount_txt.text = "x "+count;
        }
        else if (data.mission[missionIndex].itemType == ItemType.Equip) //装备
        {
            int count = data.mission[missionIndex].equipCount;
            itemImage.gameObject.SetActive(true);
            string identify = data.mission[missionIndex].equipIdentity;
            QualityLevel level = data.mission[missionIndex].equipLevel;
            PlayerEquipment equipment = new PlayerEquipment(identify, level, 1);
            itemImage.sprite = equipment.equipmentData.FindQualityByLevel(level).icon;
            itemContent_txt.text = "";
            itemCount_txt.text = "x " + count;
        }
        else if (data.mission[missionIndex].itemType == ItemType.Gold)//金币
        {
            int count = data.mission[missionIndex].goldCount;
            itemImage.gameObject.SetActive(true);
            itemImage.sprite = Resources.Load<Sprite>("UI/UI_NewSkill/UI_Gold");
            itemContent_txt.text = "";
            itemCount_txt.text = "x " + count;
        }
        else if (data.mission[missionIndex].itemType == ItemType.Mat)//材料
        {
            int count = data.mission[missionIndex].matCount;
            itemImage.gameObject.SetActive(true);
            itemImage.sprite = Resources.Load<Sprite>("UI/Equip/UI_Equip_icon_iron");
            itemContent_txt.text = "";
            itemCount_txt.text = "x " + count;
        }
        else if (data.mission[missionIndex].itemType == ItemType.None)//宗门任务添加失败
        {
            itemImage.gameObject.SetActive(false);
            itemContent_txt.text = "";
        }
        // Head icons go into the first numTeam children, which must already exist under
        // MissionPerson.
        int numTeam = saveData.eachMissionInfo[missionListIndex].discipleIndexList.Count; //弟子个数
        for (int i = 0; i < numTeam; ++i)
        {
            int index = saveData.eachMissionInfo[missionListIndex].discipleIndexList[i];
            missionPerson_tr.GetChild(i).GetComponent<Image>().sprite = data.disciple[index].headicon;
        }
    }

    /// <summary>
    /// Recruiting sets the saved state to 1, so the disciple becomes free, then saves. Refreshing
    /// the disciple panel redraws the card with the recruited layout.
    /// </summary>
    private void OnRecruitButtonDown(DiscipleStaticData data, DiscipleSavaData saveData)
    {
        saveData.state = 1;
        GameManager.Instance.Save();
        RefreshDisciplePanel();
    }

    private void OnUpgradeButtonDown(DiscipleStaticData data, DiscipleSavaData saveData, GameObject upgrade_btn)
    {
        // Spends the same amount that the upgrade threshold required, then raises the level: at
        // level 4 with addExp 50, exp drops by 200 and the level becomes 5.
        int exp = saveData.level * data.addExp;
        // The cost is not checked again here. SetDiscipleData enables this button only when stored
        // exp is at least this amount for the current level.
        saveData.exp -= exp;
        saveData.level++;
        GameManager.Instance.Save();
        AudioManager.Instance.ClcickButton();
        ShowUpgradeEffect(upgrade_btn);
        RefreshDisciplePanel();
        SchoolHelper.OnSchoolChange();
    }
    /// <summary>
    /// 点击出现监视界面
    /// </summary>
    public void OnDispatchButtonDown(int missionListIndex,int missionIndex)
    {
        //实例化出弟子选择界面
        var choosePanel =(GameObject) Instantiate(Resources.Load<GameObject>("Prefabs/UI/UI_ChooseDisciplePanel"));
        // The panel is stored on the main sect UI before RefreshChooseDisciplePanel runs. That
        // refresh finds the chooser by its scene name UI_ChooseDisciplePanel(Clone).
        UI_SchoolMain schoolMain = UIMgr.Instance.FindUI<UI_SchoolMain>("UI_SchoolMain");
        // SetParent keeps the world transform, so both RectTransform offsets are zeroed to stretch
        // the panel over its parent, and position and scale are reset.
        choosePanel.transform.SetParent(schoolMain.transform);
        choosePanel.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        choosePanel.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        choosePanel.transform.localPosition = Vector3.zero;
        choosePanel.transform.localScale = Vector3.one;
        //保存该弟子选择界面
        schoolMain.chooseDisciplePanel = choosePanel.GetComponent<RectTransform>();
        //刷新该界面
        RefreshChooseDisciplePanel(missionListIndex,missionIndex);
    }
    /// <summary>
    /// 点击弟子头像
    /// </summary>
    /// <param name="discipleIndex">弟子索引</param>
    public void OnDiscipleItemDown(int missionListIndex,int discipleIndex, GameObject freeDiscipleItem)
    {
        // Counts filled team slots on the open chooser, where -1 marks an empty slot, and passes
        // the pick on only while that count is below missionPerson. For example, with
        // missionPerson 3, slots [4, -1, 7] count 2 and the pick is accepted, while [4, 2, 7]
        // shows the full-team popup.
        UI_ChooseDisciple disciple = UI_ChooseDisciple.FindObjectOfType<UI_ChooseDisciple>();

        // The mission row is read from the saved entry at missionListIndex, not from the chooser's
        // stored missionIndex.
        int missionIndex = saveData.eachMissionInfo[missionListIndex].missionIndex;
        int sumDisciple=0; //已监视任务的弟子人数
        for (int i = 0; i < disciple.missionDiscipleIndex.Count; ++i)
        {
            if (disciple.missionDiscipleIndex[i] != -1)
                sumDisciple++;
        }
        int maxDisciple = data.mission[missionIndex].missionPerson;//该任务最大监视人数
        //弟子人数少于该任务最大人数
        if (sumDisciple < maxDisciple)
        {
            disciple.RefreshChooseDisciplePanel(missionListIndex, missionIndex, discipleIndex, freeDiscipleItem);
        }
        else
        {
            Utils.ShowSignPopups("人数已满");
        }
    }
    /// <summary>
    /// 刷新宗门界面
    /// </summary>
    public void RefreshDisciplePanel()
    {
        // Both refresh methods find the main sect panel by its instantiated name and throw if it
        // is not open. Each refreshes the sect summary before its own list.
        UI_SchoolMain schoolMain = GameObject.Find("UI_SchoolMain(Clone)").GetComponent<UI_SchoolMain>();
        schoolMain.RefreshSchoolPanel();
        schoolMain.RefreshDisciplePanel();
    }

    public void RefreshMissionPanel()
    {
        UI_SchoolMain schoolMain = GameObject.Find("UI_SchoolMain(Clone)").GetComponent<UI_SchoolMain>();
        schoolMain.RefreshSchoolPanel();
        schoolMain.RefreshMissionPanel();
    }

    /// <summary>
    /// 刷新弟子选择界面的空闲弟子界面
    /// </summary>
    private void RefreshFreeDisciplePanel(int missionListIndex)
    {
        // Rebuilds the chooser's free list: it clears its scroll content, then adds one compact
        // card for each disciple whose saved state is 1.
        RectTransform content = GameObject.Find("UI_ChooseDisciplePanel(Clone)").GetComponentInChildren<ScrollRect>().content;
        //清空之前的缓存
        for (int i = content.transform.childCount-1; i >= 0; i--)
        {
            // DestroyImmediate removes the old cards at once, so only the new cards are under
            // content within this call. Looping from the end keeps the remaining child indices
            // valid as children are removed.
            DestroyImmediate(content.transform.GetChild(i).gameObject);
        }
        for (int i=0;i< saveData.discipleSavaData.Length; i++)
        {
            if (saveData.discipleSavaData[i].state == 1)
            {
                //实例化
                GameObject freeDisciple_item = (GameObject)Instantiate( Resources.Load<GameObject>( "Prefabs/UI/UI_DiscipleItem_Free"), content);
                freeDisciple_item.transform.SetParent(content);
                freeDisciple_item.transform.localScale = Vector3.one;
                // A free card gets its texts but no sprite from SetDiscipleData, so the head icon
                // is assigned right after it.
                SetDiscipleData(freeDisciple_item, i,true);
                freeDisciple_item.transform.Find("HeadIcon_img").GetComponent<Image>().sprite = data.disciple[i].headicon;
                // C# for-loop closures share one i, so the index is copied into a per-iteration
                // local. Each card's listener then keeps its own disciple index and item.
                int curDiscipleIndex = i;
                freeDisciple_item.GetComponent<Button>().onClick.RemoveAllListeners();
                freeDisciple_item.GetComponent<Button>().onClick.AddListener(delegate () {
                    OnDiscipleItemDown(missionListIndex,curDiscipleIndex, freeDisciple_item);
                });
            }
        }
    }
    /// <summary>
    /// 刷新弟子选择界面
    /// </summary>
    private void RefreshChooseDisciplePanel(int missionListIndex,int missionIndex)
    {
        // Stores both indices on the chooser and sizes its scroll content for the free disciples.
        // It then fills the embedded UI_MissionItem summary from the saved team and the mission
        // row, adds blank slots if the count differs, and rebuilds the free list last.
        GameObject choosePanel =  GameObject.Find("UI_ChooseDisciplePanel(Clone)");
        GameObject  item = choosePanel.transform.Find("UI_MissionItem").gameObject;
        choosePanel.GetComponent<UI_ChooseDisciple>().missionIndex = missionIndex;
        choosePanel.GetComponent<UI_ChooseDisciple>().missionListIndex = missionListIndex;
        //刷新空闲弟子
        RectTransform content = choosePanel.GetComponentInChildren<ScrollRect>().content;
        // GetFreeDiscipleCount uses the same state-1 filter as RefreshFreeDisciplePanel, so the
        // scroll height matches the number of cards it creates.
        SetContentSize(content, GetFreeDiscipleCount());
        //更新任务
        Text missionName_txt = item.transform.Find("MissionName").Find("MissionName_txt").GetComponent<Text>();
        Text needFighting_txt = item.transform.Find("NeedFighting_txt").GetComponent<Text>();
        Text missionTime_txt = item.transform.Find("MissionTime_txt").GetComponent<Text>();
        Transform missionPerson_tr = item.transform.Find("MissionPerson").transform;
        string missionName = data.mission[missionIndex].missionName;
        int missionPerson = data.mission[missionIndex].missionPerson;
        int sumFighting = 0;
        int needFighting = data.mission[missionIndex].needFighting;
        long time = data.mission[missionIndex].time;
        missionName_txt.text = missionName;
        //计算当前战力
        for (int i = 0; i < saveData.eachMissionInfo[missionListIndex].discipleIndexList.Count; i++)
        {
            int discipleIndex = saveData.eachMissionInfo[missionListIndex].discipleIndexList[i];
            int level = saveData.discipleSavaData[discipleIndex].level;
            int fighting = data.disciple[discipleIndex].initFighting + level * data.disciple[discipleIndex].addFighting;
            sumFighting += fighting;
        }
        needFighting_txt.text = string.Format("{0}/{1}",sumFighting,needFighting);
        missionTime_txt.text = string.Format("{0}",Utils.GetTimeString(time));
        //清空任务人物
        if (missionPerson_tr.childCount != missionPerson)
        {
            // New slots get empty names only; team names are not filled in on this summary.
            for (int i = 0; i < missionPerson; i++)
            {
                var x = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/UI/HeadIcon_img"));
                x.transform.SetParent(missionPerson_tr);
                x.transform.localScale = Vector3.one;
                x.GetComponentInChildren<Text>().text = "";
            }
        }
        //刷新弟子界面
        RefreshFreeDisciplePanel(missionListIndex);
    }
    /// <summary>
    /// 增加任务，刷新任务
    /// </summary>
    /// <param name="missionList">每个宗门页面的任务列表引用</param>
    public void AddMission(List<GameObject> missionList)
    {
        // Adds a random batch of missions. Each one gets a fresh card under the main panel's
        // scroll content and a new saved entry appended to eachMissionInfo.
        GameObject missionLayer = GameObject.Find("UI_SchoolMain(Clone)").transform.Find("MissionPanel").gameObject;//找到宗门任务层
        Button refreshTask_btn =missionLayer.transform.Find("RefreshMission_btn").GetComponent<Button>();//找到添加任务按钮
        //获取已加入的弟子个数
        int sum = 0;
        // Every disciple with a nonzero state counts, so free and busy disciples both raise the
        // mission count and the range of mission rows.
        foreach(var x in saveData.discipleSavaData)
        {
            if (x.state != 0)
                sum++;
        }
        //添加的任务个数： [*,已加入弟子个数+1]
        int count = UnityEngine.Random.Range(data.addMissionCount_minimum, sum+1);
        int missionType = 0;
        // The disciple count caps the mission row that can be drawn. For example, 3 gives
        // missionType 8, so rows 0 to 8 are possible. Counts 10 to 12 share the cap of 29, and any
        // count outside 1 to 12 leaves 0, so only row 0 can be drawn.
        switch (sum )
        {
            case 1: missionType = 2; break;
            case 2:	missionType = 5; break;
            case 3:	missionType = 8; break;
            case 4:	missionType = 11; break;
            case 5:	missionType = 14; break;
            case 6:	missionType = 17; break;
            case 7:	missionType = 20; break;
            case 8:	missionType = 23; break;
            case 9: missionType = 26; break;
            case 10:missionType = 29; break;
            case 11:missionType = 29; break;
            case 12:missionType = 29; break;
        }

        // Each pass adds one card, appends one saved entry and calls Save, so a batch of count
        // missions saves count times.
        for (int i = 0; i < count; i++)
        {
            //加载UI界面
            int missionIndex = UnityEngine.Random.Range(0, missionType+1);
            // Instantiated without a parent and then reparented with the world transform kept,
            // hence the scale reset to one.
            GameObject item = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/UI/UI_MissionItem"));
            RectTransform content = GameObject.Find("UI_SchoolMain(Clone)").transform.Find("MissionPanel").gameObject.GetComponentInChildren<ScrollRect>().content;  //加载scrollView列表
            item.transform.SetParent(content);
            item.transform.localScale = Vector3.one;
            //领取，派遣，减时间
            Button get_btn = item.transform.Find("Get_btn").GetComponent<Button>();
            Button dispatch_btn = item.transform.Find("Dispatch_btn").GetComponent<Button>();
            Button reduceTime_btn = item.transform.Find("ReduceTime_btn").GetComponent<Button>();
            //任务信息
            Image missionName_img = item.transform.Find("MissionName").GetComponent<Image>();
            Text missionName_txt = item.transform.Find("MissionName").Find("MissionName_txt").GetComponent<Text>();
            Text needFighting_txt = item.transform.Find("NeedFighting_txt").GetComponent<Text>();
            Text missionTime_txt = item.transform.Find("MissionTime_txt").GetComponent<Text>();
            Image itemImage = item.transform.Find("Item_img").GetComponent<Image>();
            Text itemContent_txt =  itemImage.transform.Find("Item_txt").GetComponent<Text>();
            Text itemCount_txt = itemImage.transform.Find("ItemCount_txt").GetComponent<Text>();
            Transform missionPerson_tr = item.transform.Find("MissionPerson").transform;

            string missionName = data.mission[missionIndex].missionName;
            int sumFighting = 0;
            int needFighting = data.mission[missionIndex].needFighting;
            long taskTime = data.mission[missionIndex].time;
            int missionPerson = data.mission[missionIndex].missionPerson;
            //更新该任务样式
            dispatch_btn.gameObject.SetActive(true);
            reduceTime_btn.gameObject.SetActive(false);
            get_btn.gameObject.SetActive(false);
            missionName_img.sprite = Resources.Load<Sprite>("UI/Guild/UI_Guild_frame_miss_2");

            missionName_txt.text = missionName;
            // A new mission has no team, so fighting shows as 0 against needFighting.
            needFighting_txt.text = string.Format("{0}/{1}",sumFighting,needFighting);
            missionTime_txt.text = string.Format("{0}", Utils.GetTimeString(taskTime));
            //复制人物样式
            for (int j = 0; j < missionPerson; j++)
            {
                // All missionPerson head slots start blank because no disciple is assigned yet.
                var x = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/UI/HeadIcon_img"));
                x.transform.SetParent(missionPerson_tr);
                x.transform.localScale = Vector3.one;
                x.GetComponentInChildren<Text>().text = "";
            }
            // This is the slot the mission will occupy, read before the Add below. The dispatch
            // closure captures it, so a card created when 4 missions exist dispatches slot 4.
            int currentIndex = saveData.eachMissionInfo.Count;
            //更新任务道具信息
            if (data.mission[missionIndex].itemType == ItemType.Skill)//技能
            {
                int itemCount = data.mission[missionIndex].skillCount;
                itemImage.gameObject.SetActive(true);
                SkillGroupData.GroupType big = data.mission[missionIndex].skillType_big;
                int small = data.mission[missionIndex].skillType_small - 1;
                itemImage.sprite = GameManager.Instance.GetSkillGroup(big).GetIcon(small);
                itemContent_txt.text = GameManager.Instance.GetSkillGroup(big).GetSingleSkillData(small).skillData.skillName;
                itemCount_txt.text = "x " + itemCount;
            }
            else if (data.mission[missionIndex].itemType == ItemType.Equip) //装备
            {
                int itemCount = data.mission[missionIndex].equipCount;
                itemImage.gameObject.SetActive(true);
                string identify = data.mission[missionIndex].equipIdentity;
                QualityLevel level = data.mission[missionIndex].equipLevel;
                PlayerEquipment equipment = new PlayerEquipment(identify, level, 1);
                itemImage.sprite = equipment.equipmentData.FindQualityByLevel(level).icon;
                itemContent_txt.text = "";
                itemCount_txt.text = "x " + itemCount;
            }
            else if (data.mission[missionIndex].itemType == ItemType.Gold)//金币
            {
                int itemCount = data.mission[missionIndex].goldCount;
                itemImage.gameObject.SetActive(true);
                itemImage.sprite = Resources.Load<Sprite>("UI/UI_NewSkill/UI_Gold");
                itemContent_txt.text = "";
                itemCount_txt.text = "x " + itemCount;
            }
            else if (data.mission[missionIndex].itemType == ItemType.Mat)//材料
            {
                int itemCount = data.mission[missionIndex].matCount;
                itemImage.gameObject.SetActive(true);
                itemImage.sprite = Resources.Load<Sprite>("UI/Equip/UI_Equip_icon_iron");
                itemContent_txt.text = "";
                itemCount_txt.text = "x " + itemCount;
            }
            else if (data.mission[missionIndex].itemType == ItemType.None) //宗门任务添加失败
            {
                itemImage.gameObject.SetActive(false);
                itemContent_txt.text = "";
            }
            //装载该任务数据
            dispatch_btn.transform.GetComponent<Button>().onClick.AddListener
                (delegate () {
                        // The card is new, so this is its only dispatch listener.
                        OnDispatchButtonDown(currentIndex, missionIndex);
                    }
                 );
            
            // The new entry starts in state 0 with zero ad views and an empty team list.
            MissionSavaData missionSavaData = new MissionSavaData ();
            missionSavaData.missionIndex = missionIndex;
            missionSavaData.missionState = 0;   //0:派遣状态;1:减时间状态;2:领取状态
            missionSavaData.watchAdCount = 0;
            missionSavaData.isTask = false;
            missionSavaData.missionBeginTime = "0";
            missionSavaData.discipleIndexList = new List<int>();
            // Appended in the same order the cards are added under content, which the index loop
            // below depends on.
            saveData.eachMissionInfo.Add(missionSavaData);
            missionList.Add(item);
            GameManager.Instance.Save();
            int curMissionCount = saveData.eachMissionInfo.Count;
            // Content height uses the saved mission count, so it assumes one card under content
            // for each saved entry.
            SetContentSize(content,curMissionCount);
            // Rewrites every card's indices from its child position, pairing child j with saved
            // entry j. Indexing eachMissionInfo throws if content has more children than saved
            // entries.
            for(int j=0;j<content.childCount;++j)
            {
                UI_MissionItem missionItem = content.GetChild(j).GetComponent<UI_MissionItem>();
                missionItem.missionListIndex = j;
                missionItem.missionIndex = saveData.eachMissionInfo[j].missionIndex;
            }
        }
    }
    /// <summary>
    /// 获取空闲弟子数
    /// </summary>
    /// <returns>空闲弟子数</returns>
    private int GetFreeDiscipleCount()
    {
        // Counts disciples with saved state 1; an empty array gives 0.
        int freeCount = 0;
        for(int i=0;i<saveData.discipleSavaData.Length; ++i)
        {
            if (saveData.discipleSavaData[i].state == 1)
                freeCount++;
        }	
        return freeCount;
    }
    /// <summary>
    /// 设Info内容
    /// </summary>
    /// <param name="i">弟子Index</param>
    /// <returns>Info文本</returns>
    private string GetSkillInfo(int i)
    {
        // Each effect string is split on commas and its first two parts are joined, one line per
        // effect. A string with no comma makes effect[1] throw, and a disciple with no skills
        // gives an empty string.
        string info = "";
        foreach (EquipmentData.EquipmentEffect x in data.disciple[i].skill)
        {
            string[] effect = EquipmentHelper.GetEquipmentEffectStr(x).Split(',');
            info += effect[0] + effect[1] + "\n";
        }
        return info;
    }
    /// <summary>
    /// 显示强化效果动画
    /// </summary>
    /// <param name="btn"></param>
    private void ShowUpgradeEffect(GameObject btn)
    {
        // The effect is parented to the button at its local origin and destroyed after 2 seconds,
        // so repeated upgrades each spawn their own instance.
        GameObject effect = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/Effect/MagicBuffBlue"));
        effect.transform.SetParent(btn.transform);
        effect.transform.localPosition = Vector3.zero;
        Destroy(effect, 2f);
    }
    /// <summary>
    /// 替换按钮图片
    /// </summary>
    /// <param name="btn">按钮</param>
    /// <param name="sprite">替换后的图片</param>
    static public void ChangeButtonImage(Button btn, Sprite sprite)
    {
        // The button's object must carry an Image; otherwise GetComponent returns null and the
        // assignment throws.
        btn.GetComponent<Image>().sprite = sprite;
    }
    /// <summary>
    /// 设置滑动列表的长度
    /// </summary>
    /// <param name="content">需要更改长度的列表</param>
    /// <param name="count">该列表的物体个数</param>
    static public void SetContentSize(RectTransform content,int count)
    {
        // Requires a GridLayoutGroup on content and counts each item as its own row. For example,
        // top padding 10, cell height 100, spacing 20 and 3 items give 10 + 3 * 120 = 370. A count
        // of 0 leaves only the top padding, and the width is kept.
        float top = content.GetComponent<GridLayoutGroup>().padding.top;//顶部边
        float height = content.GetComponent<GridLayoutGroup>().cellSize.y;//物体高度
        float spacingY = content.GetComponent<GridLayoutGroup>().spacing.y;//两物体间隔
        float contentX = content.sizeDelta.x;//宽度不变化
        //计算包含该列表全部元素的长度
        float Height = top + (count*(height+spacingY));
        content.sizeDelta = new Vector2(contentX, Height);
    }

    /// <summary>
    /// 获取刷新任务剩余时间
    /// </summary>
    /// <returns>刷新任务剩余时间</returns>
    public float GetRefreshTaskRestTime()
    {
        // cutdownBeginTime is parsed as a DateTime binary value, and long.Parse throws on
        // non-numeric text. UnbiasedTime supplies the current time used against it.
        DateTime now = UnbiasedTime.Instance.Now();
        DateTime cDTime = DateTime.FromBinary(long.Parse(saveData.cutdownBeginTime));
        float totalCutdownTime = data.missionCutdownTime;
        // restCutdownTime holds the elapsed seconds. With missionCutdownTime 600 and 150 seconds
        // elapsed the result is 450. After 600 or more seconds it is 0, and a start time in the
        // future clamps to the full 600.
        float restCutdownTime = (float)(now - cDTime).TotalSeconds;
        float countTime = Mathf.Clamp(totalCutdownTime - restCutdownTime, 0, totalCutdownTime);
        return countTime;
    }

    /// <summary>
    /// 获取该任务剩余时间
    /// </summary>
    /// <returns>剩余时间</returns>
    public float GetTaskRestTime(int missionListIndex, int missionIndex)
    {
        // Same clamp as the refresh timer, but from the mission's saved begin time and a duration
        // already shortened by watched ads. For example, a 3600 duration with 1800 seconds elapsed
        // leaves 1800.
        DateTime now = UnbiasedTime.Instance.Now();
        DateTime time = DateTime.FromBinary(long.Parse(saveData.eachMissionInfo[missionListIndex].missionBeginTime));
        float durationTime = GetTaskDurationTime(missionListIndex, missionIndex); //该任务的总时间（去除任务广告减时数）
        float countTime = Mathf.Clamp(durationTime - (float)(now - time).TotalSeconds, 0, durationTime);
        return countTime;
    }

    /// <summary>
    /// 获取该任务总时间(减去广告次数减时间)
    /// </summary>
    /// <returns>去除减时时间</returns>
    private float GetTaskDurationTime(int missionListIndex, int missionIndex)
    {
        // Each watched ad removes watchAdReduceTime: time 3600, reduce 600 and 2 ads give 2400.
        // missionIndex picks the static time and missionListIndex the saved ad count, so both must
        // refer to the same mission.
        return data.mission[missionIndex].time - data.watchAdReduceTime * saveData.eachMissionInfo[missionListIndex].watchAdCount;
    }
}
