/*
 * Fills the challenge screen's storage grid with skill icons. SyncShortage gathers the grid's
 * children as slots, then SetupShortage creates a UI_Skill for each unlocked entry in
 * shortageSkillss and places them in consecutive slots starting at 0. shortageSkills maps each
 * slot index to the skill it holds, and isSlotEmpty, RemoveFromShortage and SwitchShortage all
 * work on it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 挑战模式储备区
/// </summary>
public class UI_ChallengeShortage
{
	public GridLayoutGroup content;

	public UI_ChallengeMode HostUI;

	public List<RectTransform> shortageSlots;

	public Dictionary<int, UI_Skill> shortageSkills = new Dictionary<int, UI_Skill>();

	public int SlotCount;

	#region 挑战模式武功列表
	/// <summary>
	/// Each entry is a group type name and a 1-based index within that group. An entry of "null",
	/// in any letter case, is skipped.
	/// </summary>
	public string[] shortageSkillss =
{
	"A,1","A,2","B,1","B,2","C,1","C,2","A,3","A,4","B,3","B,4","C,3","C,4"
};
	#endregion

	public void SetupShortage()
	{
		SyncShortage();
		int index = 0;
		foreach (string str in shortageSkillss)
		{
			if (str.ToLower() == "null")
				continue;
			string[] skillConfig = str.Split(',');
			SkillGroupData.GroupType groupType = (SkillGroupData.GroupType)System.Enum.Parse(typeof(SkillGroupData.GroupType), skillConfig[0]);
			int groupIndex = int.Parse(skillConfig[1]);
			SkillGroup group = MonoSinglton<GameManager>.Instance.GetSkillGroup(groupType);
			if (group != null)
			{
				// Locked skills are skipped without leaving a gap, so later skills move to lower
				// slots. The grid must have a slot for every unlocked entry.
				if (group.isGroupUnlock(groupIndex - 1) == false)
					continue;
				UI_Skill uiSkill = CreateSkill(group, groupIndex);
				AddToShortage(index, uiSkill);
				index++;
			}
		}
	}

	/// <summary>
	/// 往指定储备位放入UI技能
	/// </summary>
	public void AddToShortage(int slotIndex, UI_Skill uiSkill)
	{
		uiSkill.SetHost(shortageSlots[slotIndex]);
		uiSkill.transform.SetParent(shortageSlots[slotIndex]);
		uiSkill.transform.localPosition = Vector3.zero;

		// Dictionary.Add throws if the slot already holds a skill, so a slot must be emptied
		// first.
		shortageSkills.Add(slotIndex, uiSkill);

	}

	/// <summary>
	/// 移除储备中指定位的技能
	/// </summary>
	/// <param name="index"></param>
	public void RemoveFromShortage(int index)
	{
		// 去除该技能
		if (!isSlotEmpty(index))
		{
			// Only the mapping is removed. The skill object stays under its slot until it is added
			// elsewhere.
			shortageSkills.Remove(index);
		}
	}

	/// <summary>
	/// Both skills are taken out before either is re-added, so the Add calls never hit an occupied
	/// key. If one side is empty, it simply receives the other skill.
	/// </summary>
	public void SwitchShortage(int slot1, int slot2)
	{
		UI_Skill tempSkill1 = null;
		UI_Skill tempSkill2 = null;
		if (!isSlotEmpty(slot1))
		{
			tempSkill1 = shortageSkills[slot1];
			RemoveFromShortage(slot1);
		}

		if (!isSlotEmpty(slot2))
		{
			tempSkill2 = shortageSkills[slot2];
			RemoveFromShortage(slot2);
		}

		if (tempSkill1 != null)
		{
			AddToShortage(slot2, tempSkill1);
		}

		if (tempSkill2 != null)
		{
			AddToShortage(slot1, tempSkill2);
		}
	}

	public UI_Skill CreateSkill(SkillGroup groupData, int groupIndex)
	{
		var uiSkill = Object.Instantiate(HostUI.uiSkillTemp.gameObject, HostUI.transform).GetComponent<UI_Skill>();
		uiSkill.SetInfo(groupData, groupIndex,true);
		return uiSkill;
	}

	public bool isSlotEmpty(int slot)
	{
		return !shortageSkills.ContainsKey(slot);
	}

	public void SyncShortage()
	{
		shortageSlots = new List<RectTransform>();
		//循环创建储备区
		for (int i = 0; i < content.transform.childCount; i++)
		{
			var slot = content.transform.GetChild(i).GetComponent<RectTransform>();
			// Names each slot after its index.
			slot.name = i.ToString();
			shortageSlots.Add(slot);
		}
		SlotCount = shortageSlots.Count;

	}


}
