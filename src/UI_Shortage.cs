/*
 * Keeps a grid of storage slots holding either skill items or box items, tracked by slot index in
 * two separate dictionaries, and saves the whole layout through GameManager after each add or
 * remove done through its methods. SyncShortageCount must run first, since it builds shortageSlots
 * and SlotCount, which every other method indexes into. LoadList rebuilds the contents from the
 * string list that ToSaveData produces in slot order. Two skills of the same group and level merge
 * into one of the next level, and an auto-merge mode driven by the caller's Update ticks pairs
 * such skills and merges one pair per check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class UI_Shortage
{
	public GridLayoutGroup content;

	public UI_Main HostUI;

	public List<RectTransform> shortageSlots;

	public int SlotCount;

	/// <summary>
	/// Slot index to skill item; a slot counts as empty only when it is in neither this nor
	/// shortageBox.
	/// </summary>
	public Dictionary<int, UI_Skill> shortageSkills = new Dictionary<int, UI_Skill>();

	public Dictionary<int, UI_Box> shortageBox = new Dictionary<int, UI_Box>();

	/// <summary>
	/// Slot pairs queued for auto-merge; CheckAutoMerge clears and refills it, and Update pops at
	/// most one per check.
	/// </summary>
	public Stack<UI_Shortage.AutoMergeTask> autoMergeTasks = new Stack<UI_Shortage.AutoMergeTask>();

	private bool isAutoMerge;

	/// <summary>
	/// Elapsed time gathered by Update since the last auto-merge check; reset to zero once it
	/// passes 0.05.
	/// </summary>
	private float checkTimer;

	public bool isSlotEmpty(int slot)
	{
		return !this.shortageSkills.ContainsKey(slot) && !this.shortageBox.ContainsKey(slot);
	}

	/// <summary>
	/// Counts skills and boxes together against SlotCount, which is the unlocked slots only, not
	/// every grid child.
	/// </summary>
	public bool isFull
	{
		get
		{
			return this.shortageSkills.Count + this.shortageBox.Count >= this.SlotCount;
		}
	}

	public bool isEmpty
	{
		get
		{
			return this.shortageSkills.Count == 0 && this.shortageBox.Count == 0;
		}
	}

	/// <summary>
	/// The clone starts under the host UI's transform; AddToShortage later reparents it into a
	/// slot.
	/// </summary>
	private UI_Skill CreateSkill(SkillGroup group, int groupLv)
	{
		UI_Skill skill = UnityEngine.Object.Instantiate<GameObject>(this.HostUI.uiSkillTemp.gameObject, this.HostUI.transform).GetComponent<UI_Skill>();
		skill.SetInfo(group, groupLv, false);
		return skill;
	}

	/// <summary>
	/// The first 5 + shortageLevel grid children are unlocked. For example, shortageLevel 2 unlocks
	/// children 0 to 6. Every child is renamed to its index, but only unlocked children go into
	/// shortageSlots.
	/// </summary>
	public void SyncShortageCount()
	{
		int shortageLevel = MonoSinglton<GameManager>.Instance.GetPlayerData().shortageLevel;
		int unlockedCount = 5 + shortageLevel;
		Debug.Log("shortageCount = " + unlockedCount);
		this.shortageSlots = new List<RectTransform>();
		for (int i = 0; i < this.content.transform.childCount; i++)
		{
			if (i < unlockedCount)
			{
				RectTransform slot = this.content.transform.GetChild(i).GetComponent<RectTransform>();
				slot.name = i.ToString();
				slot.GetComponent<Image>().sprite = this.HostUI.UnlockShortageSprite;
				this.shortageSlots.Add(slot);
			}
			else
			{
				RectTransform slot = this.content.transform.GetChild(i).GetComponent<RectTransform>();
				slot.name = i.ToString();
				slot.GetComponent<Image>().sprite = this.HostUI.lockShortageSprite;
			}
		}
		// SlotCount may be less than unlockedCount when the layout has fewer children than the
		// unlocked count.
		this.SlotCount = this.shortageSlots.Count;
	}

	/// <summary>
	/// Slots must exist before LoadList places items. Auto-merge starts only while GameManager
	/// reports remaining auto-merge time.
	/// </summary>
	public void InitShortage(List<string> skillList)
	{
		this.SyncShortageCount();
		this.LoadList(skillList);
		if (MonoSinglton<GameManager>.Instance.GetAutoMergeRestTime() > 0f)
		{
			this.AutoMerge(true);
		}
	}

	/// <summary>
	/// Existing skill items are hidden and destroyed, but boxes already in shortageBox stay. The
	/// slot counter advances only when something is placed, so a "Null" entry or an unknown skill
	/// group does not take up a slot. For example, ["Null", "&lt;group&gt;,3"] puts the skill at
	/// slot 0. Loading stops once isFull.
	/// </summary>
	public void LoadList(List<string> skillList)
	{
		foreach (KeyValuePair<int, UI_Skill> keyValuePair in this.shortageSkills)
		{
			keyValuePair.Value.enabled = false;
			keyValuePair.Value.gameObject.SetActive(false);
			keyValuePair.Value.DestoryUISkill();
		}
		this.shortageSkills.Clear();
		int slot = 0;
		foreach (string entry in skillList)
		{
			if (this.isFull)
			{
				return;
			}
			if (!(entry == "Null"))
			{
				// Entries that name a BoxType become boxes; anything else must be "group,level".
				if (Enum.IsDefined(typeof(UI_Box.BoxType), entry))
				{
					this.AddBoxToShortage(slot, (UI_Box.BoxType)Enum.Parse(typeof(UI_Box.BoxType), entry));
					slot++;
					continue;
				}
				string[] parts = entry.Split(new char[]
				{
					','
				});
				// Enum.Parse and int.Parse throw on a malformed entry; box names are handled above.
				SkillGroupData.GroupType groupType = (SkillGroupData.GroupType)Enum.Parse(typeof(SkillGroupData.GroupType), parts[0]);
				int level = int.Parse(parts[1]);
				SkillGroup skillGroup = MonoSinglton<GameManager>.Instance.GetSkillGroup(groupType);
				if (skillGroup != null)
				{
					UI_Skill skill = this.CreateSkill(skillGroup, level);
					this.AddToShortage(slot, skill);
					slot++;
				}
			}
		}
	}

	public void AddToShortage(int index, SkillGroup group, int groupLv)
	{
		UI_Skill skill = this.CreateSkill(group, groupLv);
		this.AddToShortage(index, skill);
	}

	/// <summary>
	/// Rejects the item when storage is full, when the index is past the unlocked slots, or when
	/// the slot holds a skill or a box; each rejection only logs. On success the item sits at the
	/// slot's origin and the layout is saved.
	/// </summary>
	public void AddToShortage(int index, UI_Skill skill)
	{
		if (this.isFull)
		{
			Debug.LogError("仓库满了");
			return;
		}
		if (index >= this.shortageSlots.Count)
		{
			Debug.LogError("非法索引");
			return;
		}
		if (!this.isSlotEmpty(index))
		{
			Debug.LogError("该格子有物品 slot = " + index);
			return;
		}
		skill.SetHost(this.shortageSlots[index]);
		skill.transform.SetParent(this.shortageSlots[index]);
		skill.transform.localPosition = Vector3.zero;
		this.shortageSkills.Add(index, skill);
		MonoSinglton<GameManager>.Instance.SaveShortageData(this.ToSaveData());
	}

	/// <summary>
	/// Only drops the dictionary entry and saves; the UI_Skill object stays alive so the caller can
	/// move, animate or destroy it.
	/// </summary>
	public void RemoveFromShortage(int index)
	{
		if (this.shortageSkills.ContainsKey(index))
		{
			this.shortageSkills.Remove(index);
			MonoSinglton<GameManager>.Instance.SaveShortageData(this.ToSaveData());
			return;
		}
		Debug.LogError("dont exit index " + index);
	}

	/// <summary>
	/// Does nothing if either slot holds a box. Both skills are removed before either is re-added,
	/// so AddToShortage's occupied-slot check passes. An empty slot simply receives the other
	/// skill.
	/// </summary>
	public void SwitchShortage(int slot1, int slot2)
	{
		if (this.shortageBox.ContainsKey(slot1) || this.shortageBox.ContainsKey(slot2))
		{
			return;
		}
		UI_Skill ui_Skill = null;
		if (!this.isSlotEmpty(slot1))
		{
			ui_Skill = this.shortageSkills[slot1];
			this.RemoveFromShortage(slot1);
		}
		UI_Skill ui_Skill2 = null;
		if (!this.isSlotEmpty(slot2))
		{
			ui_Skill2 = this.shortageSkills[slot2];
			this.RemoveFromShortage(slot2);
		}
		if (ui_Skill != null)
		{
			this.AddToShortage(slot2, ui_Skill);
		}
		if (ui_Skill2 != null)
		{
			this.AddToShortage(slot1, ui_Skill2);
		}
	}

	/// <summary>
	/// Both slots must hold skills, or the dictionary lookup throws. For a match such as two
	/// level-3 items, both fly toward mergeSlot from opposite offsets (0.2 and -0.2) over half of
	/// mergeAnimaTime. A level-4 item is then created in mergeSlot and shown just after the full
	/// animation time. mergeSlot must be empty once the sources are removed, or AddToShortage
	/// rejects the new item.
	/// </summary>
	public bool MergeSkill(int slot1, int slot2, int mergeSlot)
	{
		UI_Skill ui_Skill = this.shortageSkills[slot1];
		UI_Skill ui_Skill2 = this.shortageSkills[slot2];
		if (ui_Skill.groupType == ui_Skill2.groupType && ui_Skill.Level == ui_Skill2.Level)
		{
			SkillGroup skillGroup = MonoSinglton<GameManager>.Instance.GetSkillGroup(ui_Skill.groupType);
			int groupLv = ui_Skill2.Level + 1;
			this.RemoveFromShortage(slot1);
			this.RemoveFromShortage(slot2);
			Vector3 position = this.shortageSlots[mergeSlot].position;
			ui_Skill.AnimaDestroy(position, 0.2f, this.HostUI.mergeAnimaTime / 2f);
			ui_Skill2.AnimaDestroy(position, -0.2f, this.HostUI.mergeAnimaTime / 2f);
			UI_Skill ui_Skill3 = this.CreateSkill(skillGroup, groupLv);
			this.AddToShortage(mergeSlot, ui_Skill3);
			ui_Skill3.OnMerge();
			ui_Skill3.DelayShow(this.HostUI.mergeAnimaTime + 0.02f);
			this.HostUI.newSkillUpCounter++;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Works like the slot-based overload but takes items already out of their slots; Update's
	/// auto-merge callback uses it.
	/// </summary>
	public bool MergeSkill(UI_Skill skill1_ui, UI_Skill skill2_ui, int mergeSlot)
	{
		if (skill1_ui.groupType == skill2_ui.groupType && skill1_ui.Level == skill2_ui.Level)
		{
			SkillGroup skillGroup = MonoSinglton<GameManager>.Instance.GetSkillGroup(skill1_ui.groupType);
			int groupLv = skill2_ui.Level + 1;
			Vector3 position = this.shortageSlots[mergeSlot].position;
			skill1_ui.AnimaDestroy(position, 0.2f, this.HostUI.mergeAnimaTime / 2f);
			skill2_ui.AnimaDestroy(position, -0.2f, this.HostUI.mergeAnimaTime / 2f);
			UI_Skill ui_Skill = this.CreateSkill(skillGroup, groupLv);
			this.AddToShortage(mergeSlot, ui_Skill);
			ui_Skill.OnMerge();
			ui_Skill.DelayShow(this.HostUI.mergeAnimaTime + 0.02f);
			this.HostUI.newSkillUpCounter++;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Gives one entry per unlocked slot in index order: "group,level" for a skill, the BoxType
	/// name for a box, and "Null" for an empty slot, which are the forms LoadList parses. The level
	/// comes from the item's LvText label, so that label must hold a plain integer for int.Parse on
	/// load.
	/// </summary>
	public List<string> ToSaveData()
	{
		List<string> list = new List<string>();
		for (int i = 0; i < this.SlotCount; i++)
		{
			if (this.shortageSkills.ContainsKey(i))
			{
				string item = this.shortageSkills[i].groupType.ToString() + ',' + this.shortageSkills[i].LvText.text;
				list.Add(item);
			}
			else if (this.shortageBox.ContainsKey(i))
			{
				list.Add(this.shortageBox[i].boxType.ToString());
			}
			else
			{
				list.Add("Null");
			}
		}
		return list;
	}

	/// <summary>
	/// Returns -1 when every unlocked slot is taken.
	/// </summary>
	public int GetFirstEmptySlot()
	{
		for (int i = 0; i < this.SlotCount; i++)
		{
			if (this.isSlotEmpty(i))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Runs the same three checks as AddToShortage, then clones the box template; the UI_Box
	/// overload skips these checks.
	/// </summary>
	public void AddBoxToShortage(int slot, UI_Box.BoxType boxType)
	{
		if (this.isFull)
		{
			Debug.LogError("仓库满了");
			return;
		}
		if (slot >= this.shortageSlots.Count)
		{
			Debug.LogError("非法索引");
			return;
		}
		if (!this.isSlotEmpty(slot))
		{
			Debug.LogError("该格子有物品");
			foreach (KeyValuePair<int, UI_Skill> keyValuePair in this.shortageSkills)
			{
				Debug.Log(keyValuePair.Key + "," + keyValuePair.Value.name);
			}
			return;
		}
		UI_Box box = UnityEngine.Object.Instantiate<GameObject>(this.HostUI.uiBoxTemp.gameObject, this.HostUI.transform).GetComponent<UI_Box>();
		box.SetBox(boxType);
		this.AddBoxToShortage(slot, box);
	}

	/// <summary>
	/// No capacity or occupancy check here; Dictionary.Add throws if the slot already has a box.
	/// </summary>
	public void AddBoxToShortage(int slot, UI_Box box)
	{
		box.SetHost(this.shortageSlots[slot]);
		box.transform.SetParent(this.shortageSlots[slot]);
		box.transform.localPosition = Vector3.zero;
		this.shortageBox.Add(slot, box);
		MonoSinglton<GameManager>.Instance.SaveShortageData(this.ToSaveData());
	}

	/// <summary>
	/// Unlike RemoveFromShortage, this destroys the box object as well. A slot without a box is
	/// ignored without logging.
	/// </summary>
	public void RemoveBoxToShortage(int slot)
	{
		if (this.shortageBox.ContainsKey(slot))
		{
			this.shortageBox[slot].Desrtroy();
			this.shortageBox.Remove(slot);
			MonoSinglton<GameManager>.Instance.SaveShortageData(this.ToSaveData());
		}
	}

	/// <summary>
	/// Reapplies the current group data to every skill item of that group and keeps each item's
	/// level.
	/// </summary>
	public void RefreshGroupSkill(SkillGroupData.GroupType groupType, int index)
	{
		foreach (KeyValuePair<int, UI_Skill> keyValuePair in this.shortageSkills)
		{
			if (keyValuePair.Value.groupType == groupType)
			{
				keyValuePair.Value.SetInfo(MonoSinglton<GameManager>.Instance.GetSkillGroup(groupType), keyValuePair.Value.Level, false);
			}
		}
	}

	/// <summary>
	/// Switching on runs one check at once, so tasks are queued before the next Update tick.
	/// </summary>
	public void AutoMerge(bool isAuto)
	{
		this.isAutoMerge = isAuto;
		if (!isAuto)
		{
			return;
		}
		this.CheckAutoMerge();
	}

	/// <summary>
	/// Does nothing on a boss level while the block mask is showing. Skill slots are grouped by
	/// group name plus level and paired two at a time in enumeration order, and an odd one is left
	/// over. For example, slots enumerated as 1, 4, 6 give one task (1, 4) and leave 6. Because
	/// tasks go on a stack, the last pair pushed merges first.
	/// </summary>
	private void CheckAutoMerge()
	{
		if (!this.isAutoMerge)
		{
			return;
		}
		if (MonoSinglton<GameManager>.Instance.GetCurrentSceneLevel().isBossLevel && this.HostUI.BlockMaskPanel.gameObject.activeSelf)
		{
			return;
		}
		this.autoMergeTasks.Clear();
		Dictionary<string, List<int>> dictionary = new Dictionary<string, List<int>>();
		foreach (KeyValuePair<int, UI_Skill> keyValuePair in this.shortageSkills)
		{
			SkillGroupData.GroupType groupType = keyValuePair.Value.groupType;
			int level = keyValuePair.Value.Level;
			string key = groupType.ToString() + level;
			if (dictionary.ContainsKey(key))
			{
				dictionary[key].Add(keyValuePair.Key);
			}
			else
			{
				List<int> value = new List<int>
				{
					keyValuePair.Key
				};
				dictionary.Add(key, value);
			}
		}
		foreach (KeyValuePair<string, List<int>> keyValuePair2 in dictionary)
		{
			List<int> value2 = keyValuePair2.Value;
			for (int i = 0; i < keyValuePair2.Value.Count / 2; i++)
			{
				UI_Shortage.AutoMergeTask item = new UI_Shortage.AutoMergeTask
				{
					slot1 = value2[2 * i],
					slot2 = value2[2 * i + 1]
				};
				this.autoMergeTasks.Push(item);
			}
		}
	}

	/// <summary>
	/// heap is the elapsed time the caller supplies. Update waits while a merge animation runs, the
	/// battle is paused, or a boss level shows the block mask, and it turns auto-merge off once no
	/// time remains. Each check past 0.05 seconds rebuilds the task list and tries one pair only.
	/// </summary>
	public void Update(float heap)
	{
		if (!this.isAutoMerge)
		{
			return;
		}
		if (MonoSinglton<GameManager>.Instance.inAutoMergingAnima)
		{
			return;
		}
		if (MonoSinglton<GameManager>.Instance.GetAutoMergeRestTime() <= 0f)
		{
			this.AutoMerge(false);
			return;
		}
		if (MonoSinglton<BattleManager>.Instance.isPauseBattle)
		{
			return;
		}
		if (MonoSinglton<GameManager>.Instance.GetCurrentSceneLevel().isBossLevel && this.HostUI.BlockMaskPanel.gameObject.activeSelf)
		{
			return;
		}
		this.checkTimer += heap;
		if (this.checkTimer > 0.05f)
		{
			this.checkTimer = 0f;
			this.CheckAutoMerge();
			if (this.autoMergeTasks.Count > 0)
			{
				UI_Shortage.AutoMergeTask autoMergeTask = this.autoMergeTasks.Pop();
				// Both slots are checked again because their contents may have changed. Items
				// being dragged, waiting to show or being destroyed are skipped for this check.
				if (!this.isSlotEmpty(autoMergeTask.slot1) && !this.isSlotEmpty(autoMergeTask.slot2))
				{
					UI_Skill ui_Skill = this.shortageSkills[autoMergeTask.slot1];
					UI_Skill ui_Skill2 = this.shortageSkills[autoMergeTask.slot2];
					if (!ui_Skill.isDraging && !ui_Skill2.isDraging && !ui_Skill.delayShow && !ui_Skill2.delayShow && !ui_Skill.isDestroy && !ui_Skill2.isDestroy)
					{
						// Slot2 is freed at once, while slot1 stays taken until the fly animation
						// ends. Its removal then clears the way for the merged item to be created
						// in slot1.
						ui_Skill.SetCanDrag(false);
						ui_Skill.transform.SetParent(this.HostUI.moveItemPanel);
						ui_Skill2.SetCanDrag(false);
						ui_Skill2.transform.SetParent(this.HostUI.moveItemPanel);
						this.RemoveFromShortage(autoMergeTask.slot2);
						ui_Skill2.FlyTo(ui_Skill.transform.position, delegate
						{
							this.RemoveFromShortage(autoMergeTask.slot1);
							if (!this.MergeSkill(ui_Skill, ui_Skill2, autoMergeTask.slot1))
							{
								Debug.LogError("cant merge skill at " + autoMergeTask.slot1 + "," + autoMergeTask.slot2);
							}
						});
						// Update stays idle while this flag is set; nothing in this class clears
						// it.
						MonoSinglton<GameManager>.Instance.inAutoMergingAnima = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Pair of slot indices holding skills of the same group and level; slot1 receives the merged
	/// result.
	/// </summary>
	public class AutoMergeTask
	{
		public int slot1;

		public int slot2;
	}
}
