/*
 * Manages the skill bar: slots under a horizontal layout, of which the unlocked ones hold UI_Skill
 * objects. equipSkills maps slot index to skill; every equip and unequip also updates the battle
 * player's skills and saves the bar as ToSaveData strings ("Type,level" or "Null"), which LoadList
 * parses back. Merging two skills of equal type and level puts one of the next level in a chosen
 * slot. Update adds elapsed time to per-slot timers and shows a hint over slots left empty for two
 * seconds. RefreshEquipSlotCount must run before anything uses SlotCount or equipSlots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plain class rather than a component, so its Update runs only when called.
/// </summary>
public class UI_Equipement
{
    // 主界面
    public UI_Main HostUI;

    // 组装格内容父节点.
    public HorizontalLayoutGroup content;

    // 装备格列表
    public List<RectTransform> equipSlots;

    // 已装备技能 slot: ui_skill
    public Dictionary<int, UI_Skill> equipSkills = new Dictionary<int, UI_Skill>();

    // 计时空格子显示消耗提示
    private Dictionary<int, float> emptySlotCounter = new Dictionary<int, float>();

    // 装备格数量
    public int SlotCount;

    // 指定槽位当前是否空闲
    public bool isSlotEmpty(int slot)
    {
        // A slot counts as empty exactly when it has no key in equipSkills.
        return equipSkills.ContainsKey(slot) == false;
    }

    /// <summary>
    /// Slot count is computed before LoadList, which iterates SlotCount.
    /// </summary>
    public void InitEquip(List<string> equipList)
    {
        RefreshEquipSlotCount();
        LoadList(equipList);
    }

    /// <summary>
    /// Clears the bar, destroying existing skill objects, then equips the entries in order. "Null"
    /// entries and groups GetSkillGroup doesn't return are skipped without using a slot, so gaps
    /// close up: ["Null", "&lt;type&gt;,2"] puts that skill in slot 0.
    /// </summary>
    public void LoadList(List<string> equipList)
    {
        // 卸掉所有装备
        for (int i = 0; i < SlotCount; ++i)
        {
            if (isSlotEmpty(i) == false)
            {
                UI_Skill ui_skill = equipSkills[i];
                UnequipSkill(i);
                ui_skill.enabled = false;
                ui_skill.gameObject.SetActive(false);
                ui_skill.DestoryUISkill();
            }
        }
        // UnequipSkill already removed each slot below SlotCount; Clear also drops any other keys.
        equipSkills.Clear();

        // 在装备格子上装备技能
        int equipIndex = 0;
        foreach (var item in equipList)
        {
            if (item == "Null")
            {
                continue;
            }

            var skill_info = item.Split(new char[] { ',' });
            // Enum.Parse and int.Parse throw on a malformed entry.
            SkillGroupData.GroupType groupType = (SkillGroupData.GroupType)System.Enum.Parse(typeof(SkillGroupData.GroupType), skill_info[0]);
            int groupLevel = int.Parse(skill_info[1]);
            SkillGroup group = GameManager.Instance.GetSkillGroup(groupType);
            if (group != null)
            {
                UI_Skill ui_skill = CreateSkill(group, groupLevel);
                EquipSkill(equipIndex, ui_skill);
                ++equipIndex;
            }
        }
    }
    /// <summary>
    /// Unlocked count comes from GameManager but is forced to 5 when the guide is off. Children
    /// below that count become usable slots tagged "EqupeSlot"; the rest are tagged
    /// "LockedEquipSlot" and left out. Every child is renamed to its index; SlotCount is the usable
    /// count, at most the child count.
    /// </summary>
    public void RefreshEquipSlotCount()
    {
        int unlockedSlot = GameManager.Instance.GetEquipmentSlotCount();
        if (GameConfigMgr.Instance.gameConfig.isOpenGuide == false)
        {
            unlockedSlot = 5;
        }

        //装备格子数据计算
        equipSlots = new List<RectTransform>();
        for (int i = 0; i < content.transform.childCount; i++)
        {
            if (i < unlockedSlot)
            {
                RectTransform slot = content.transform.GetChild(i).GetComponent<RectTransform>();
                slot.name = i.ToString();
                // 匹配大小
                slot.GetComponent<Image>().sprite = HostUI.UnlockShortageSprite;
                slot.gameObject.tag = "EqupeSlot";
                equipSlots.Add(slot);
            }
            else
            {
                RectTransform slot = content.transform.GetChild(i).GetComponent<RectTransform>();
                slot.name = i.ToString();
                slot.gameObject.tag = "LockedEquipSlot";
                // 调整内容
                slot.GetComponent<Image>().sprite = HostUI.lockShortageSprite;
            }
        }
        SlotCount = equipSlots.Count;

    }

    // 装备一个技能
    public void EquipSkill(int slot, UI_Skill ui_skill)
    {
        // Slots at or beyond SlotCount are ignored, leaving ui_skill where it was and unsaved.
        if (slot >= this.SlotCount)
        {
            return;
        }

        //如果不为空,说明该位置已经有技能了,
        //那就给该技能强制卸载下来,并且删除战斗需要的技能
        if (isSlotEmpty(slot) == false)
        {
            // An occupied slot is emptied first, otherwise Dictionary.Add below would throw on the
            // duplicate key.
            this.UnequipSkill(slot);
            BattleManager.Instance.playerCtl.RemoveSkill(slot);
        }

        ui_skill.SetHost(this.equipSlots[slot]);
        ui_skill.transform.SetParent(this.equipSlots[slot]);
        ui_skill.transform.localPosition = Vector3.zero;
        this.equipSkills.Add(slot, ui_skill);

        BattleManager.Instance.playerCtl.AddSkill(slot, ui_skill);

        // The whole bar is saved after each equip.
        GameManager.Instance.SaveEquipmentData(this.ToSaveData());
    }

    /// <summary>
    /// Stops the skill's coroutines, marks it unused, drops it from the map and the battle player,
    /// then saves; the UI object itself is kept for the caller to reuse or destroy.
    /// </summary>
    public void UnequipSkill(int slot)
    {
        if (equipSkills.ContainsKey(slot))
        {
            UI_Skill ui_skill = equipSkills[slot];
            ui_skill.StopAllCoroutines();
            ui_skill.SetUsed(false);
            equipSkills.Remove(slot);

            BattleManager.Instance.playerCtl.RemoveSkill(slot);

            GameManager.Instance.SaveEquipmentData(this.ToSaveData());
        }
    }
    // 交换装备技能.
    //     slot1          slot2
    // [skill1] [emptyslot]
    // [empty ] [skill 2  ]
    //       交换
    //     slot1          slot2
    // [skill2] [emptyslot]
    // [empty ] [skill1   ]
    public void SwitchEquip(int slot1, int slot2)
    {
        // Both skills are taken out before either is placed, so EquipSkill finds free slots; an
        // empty side simply moves the other skill across.
        UI_Skill skill1 = null;
        if (isSlotEmpty(slot1) == false)
        {
            skill1 = equipSkills[slot1];
            this.UnequipSkill(slot1);
        }

        UI_Skill skill2 = null;
        if (isSlotEmpty(slot2) == false)
        {
            skill2 = equipSkills[slot2];
            this.UnequipSkill(slot2);
        }

        if (skill1 != null)
        {
            this.EquipSkill(slot2, skill1);
        }

        if (skill2 != null)
        {
            this.EquipSkill(slot1, skill2);
        }
    }

    /// <summary>
    /// Instantiates a copy of the host's skill template under the host UI and sets its group and
    /// level.
    /// </summary>
    private UI_Skill CreateSkill(SkillGroup group, int groupLv)
    {
        UI_Skill skill = GameObject.Instantiate(HostUI.uiSkillTemp.gameObject, HostUI.transform).GetComponent<UI_Skill>();
        skill.SetInfo(group, groupLv);
        return skill;
    }

    /// <summary>
    /// When type and level match, both slot skills are unequipped and animated toward mergeSlot,
    /// and a new skill one level higher is equipped there, e.g. two level-2 skills give level 3.
    /// Both slots must be occupied or the indexer throws KeyNotFoundException. A mismatch returns
    /// false and changes nothing.
    /// </summary>
    public bool MergeSkill(int slot1, int slot2, int mergeSlot)
    {
        UI_Skill skill1_ui = this.equipSkills[slot1];
        UI_Skill skill2_ui = this.equipSkills[slot2];
        if (skill1_ui.groupType == skill2_ui.groupType
            && skill1_ui.Level == skill2_ui.Level)
        {
            //组装成功, 这里进行显示动画
            SkillGroup group = GameManager.Instance.GetSkillGroup(skill1_ui.groupType);
            int groupLv = skill2_ui.Level + 1;
            this.UnequipSkill(slot1);
            this.UnequipSkill(slot2);
            Vector3 pos = this.equipSlots[mergeSlot].position;
            skill1_ui.AnimaDestroy(pos, 0.2f, HostUI.mergeAnimaTime / 2);
            skill2_ui.AnimaDestroy(pos, -0.2f, HostUI.mergeAnimaTime / 2);
            UI_Skill mergeSkill = CreateSkill(group, groupLv);
            this.EquipSkill(mergeSlot, mergeSkill);
            mergeSkill.OnMerge();
            // The new skill appears just after the merge animation, whose two halves each take
            // half of mergeAnimaTime.
            mergeSkill.DelayShow(HostUI.mergeAnimaTime + 0.02f);

            HostUI.newSkillUpCounter++;
            HostUI.CheckNewSkillUp(mergeSlot, mergeSkill);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same merge without unequipping, so callers pass skills not held in slots or unequip them
    /// first.
    /// </summary>
    public bool MergeSkill(UI_Skill skill1_ui, UI_Skill skill2_ui, int mergeSlot)
    {
        if (skill1_ui.groupType == skill2_ui.groupType
            && skill1_ui.Level == skill2_ui.Level)
        {
            //组装成功, 这里进行显示动画
            SkillGroup group = GameManager.Instance.GetSkillGroup(skill1_ui.groupType);
            int groupLv = skill2_ui.Level + 1;
            Vector3 pos = this.equipSlots[mergeSlot].position;
            skill1_ui.AnimaDestroy(pos, 0.2f, HostUI.mergeAnimaTime / 2);
            skill2_ui.AnimaDestroy(pos, -0.2f, HostUI.mergeAnimaTime / 2);
            UI_Skill mergeSkill = CreateSkill(group, groupLv);
            this.EquipSkill(mergeSlot, mergeSkill);
            mergeSkill.OnMerge();
            mergeSkill.DelayShow(HostUI.mergeAnimaTime + 0.02f);

            HostUI.newSkillUpCounter++;
            HostUI.CheckNewSkillUp(mergeSlot, mergeSkill);
            return true;
        }
        return false;

    }

    public void Update(float heap)
    {
        // During the guide all hints are hidden and no timers advance.
        if (GuideManager.Instance.inGuide)
        {
            for (int i = 0; i < SlotCount; i++)
            {
                if (HostUI.EmptyEquipSlotHint[i].gameObject.activeSelf)
                {
                    HostUI.EmptyEquipSlotHint[i].gameObject.SetActive(false);
                }
            }
            return;
        }
        for (int i = 0; i < SlotCount; ++i)
        {
            //如果格子为空格
            if (isSlotEmpty(i))
            {
                if (!emptySlotCounter.ContainsKey(i))
                {
                    emptySlotCounter.Add(i, 0);
                }

                emptySlotCounter[i] += heap;



                //如果数值大于2s则可以直接显示可消耗的格子
                if (emptySlotCounter[i] >= 2)
                {
                    emptySlotCounter.Remove(i);

                    HostUI.EmptyEquipSlotHint[i].transform.position = equipSlots[i].position + new Vector3(0, 0.5f, 0);

                    HostUI.EmptyEquipSlotHint[i].gameObject.SetActive(true);
                }
            }
            //为实体格
            else
            {
                if (HostUI.EmptyEquipSlotHint[i].gameObject.activeSelf)
                {
                    HostUI.EmptyEquipSlotHint[i].gameObject.SetActive(false);
                }
            }
            //数值显示完毕后会一直跟随
            if (HostUI.EmptyEquipSlotHint[i].gameObject.activeSelf)
            {
                // A visible hint keeps following its slot's position.
                HostUI.EmptyEquipSlotHint[i].transform.position = equipSlots[i].position + new Vector3(0, 0.5f, 0);
            }
        }
    }

    //战斗结束
    public void SetSkillUsed(string SkillIdentity, bool used)
    {
    }

    public void SetAllSkillUnused()
    {
    }

    /// <summary>
    /// Marks the skill in curSlot as current; an empty slot does nothing.
    /// </summary>
    public void SetCurrentSkill(int curSlot)
    {
        if (this.equipSkills.ContainsKey(curSlot))
        {
            this.equipSkills[curSlot].SetCurrent(true);
        }
    }

    /// <summary>
    /// One string per usable slot in order; the level is taken from LvText's displayed text, which
    /// LoadList later reads with int.Parse.
    /// </summary>
    public List<string> ToSaveData()
    {
        var ret = new List<string>();
        for (int i = 0; i < SlotCount; ++i)
        {
            if (this.equipSkills.ContainsKey(i))
            {
                string s = this.equipSkills[i].groupType.ToString() + "," + this.equipSkills[i].LvText.text;
                ret.Add(s);
            }
            else
            {
                ret.Add("Null");
            }
        }
        return ret;
    }

    /// <summary>
    /// 將已装备，同个功能的技能等级刷新至和背包相同
    /// </summary>
    /// <param name="groupType">技能類型</param>
    /// <param name="index">类型下标</param>
    public void RefreshGroupSkill(SkillGroupData.GroupType groupType, int index)
    {
        //提前获取slotindex
        Stack<int> slotIndexList = new Stack<int>();

        //提前获取 slot上的技能
        Stack<UI_Skill> skillList = new Stack<UI_Skill>();

        //获取 装备上的 slotIndex 和 技能信息
        foreach (var item in equipSkills)
        {
            if (item.Value.groupType != groupType) continue;
            slotIndexList.Push(item.Key);
            skillList.Push(item.Value);
        }

        //在关闭，开启式上下文都需要计算
        while (slotIndexList.Count > 0)
        {
            // Both stacks pop in the same order, so each slot gets back its own skill, set up
            // again with the current group at its old level.
            int slotIndex = slotIndexList.Pop();
            //卸载技能，生成固定格式技能
            UnequipSkill(slotIndex);
            UI_Skill skill = skillList.Pop();
            skill.SetInfo(GameManager.Instance.GetSkillGroup(groupType), skill.Level);

            // 装備技能
            EquipSkill(slotIndex, skill);
        }

    }


    /// <summary>
    /// Builds a slot-to-EquipGroup map from each equipped skill's level and current skill group.
    /// </summary>
    public Dictionary<int, EquipGroup> GetEquipGroup()
    {
        Dictionary<int, EquipGroup> result = new Dictionary<int, EquipGroup>();
        foreach (KeyValuePair<int, UI_Skill> skill in equipSkills)
        {
            EquipGroup equipGroup = new EquipGroup(skill.Value.Level, GameManager.Instance.GetSkillGroup(skill.Value.groupType));
            result.Add(skill.Key, equipGroup);
        }
        return result;
    }
}
