/*
 * Tracks which skill sits in which equip slot of a challenge loadout. The slots are the children
 * of the layout group, renamed to their index and sized by SetupEquip. The equipSkills dictionary,
 * keyed by slot index, is the single record of what is equipped. Each equip and unequip notifies
 * BattleManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_ChallengeEquipment
{
	public HorizontalLayoutGroup content;
	public List<RectTransform> equipSlots;
	public int SlotCount;

	public Dictionary<int, UI_Skill> equipSkills = new Dictionary<int, UI_Skill>();

	public void SetupEquip ()
	{
		// SetupEquip must run before EquipSkill, because equipSlots is built here.
		SyncEquipSlotCount ();
	}

	void SyncEquipSlotCount ()
	{
		equipSlots = new List<RectTransform> ();
		for (int i = 0; i < content.transform.childCount; i++) {
			RectTransform rectTransform = content.transform.GetChild (i).GetComponent<RectTransform> ();
			rectTransform.name = i.ToString ();
			equipSlots.Add (rectTransform);
		}
		SlotCount = equipSlots.Count;
	}

	public bool isSlotEmpty (int slot)
	{
		return equipSkills.ContainsKey (slot) == false;
	}

	public void UnequipSkill (int slot)
	{
		if (isSlotEmpty (slot)) {
			return;
		}
		UI_Skill skill = equipSkills [slot];
		skill.StopAllCoroutines ();
		skill.SetUsed (false);
		equipSkills.Remove (slot);

		MonoSinglton<BattleManager>.Instance.ChangeChallengeSkill ();
	}

	/// <summary>
	/// 装备技能
	/// </summary>
	public void EquipSkill (int slot, UI_Skill skill)
	{
		// An occupied slot is cleared first, so Add never meets a duplicate key.
		if (isSlotEmpty (slot) == false) {
			UnequipSkill (slot);
		}

		skill.SetHost (equipSlots [slot]);
		skill.transform.SetParent (equipSlots [slot]);
		skill.transform.localPosition = Vector3.zero;

		equipSkills.Add (slot, skill);

		MonoSinglton<BattleManager>.Instance.ChangeChallengeSkill ();

		// During the guide, equipping into slot 0 completes the open-challenge guide step.
		if (MonoSinglton<GuideManager>.Instance.inGuide) {
			if (slot == 0) {
				MonoSinglton<UIMgr>.Instance.FindUI<UI_OpenChallengeGuide> ("UI_OpenChallengeGuide").onFinish ();
			}
		}
	}

	/// <summary>
	/// Both skills are read before either is unequipped, then placed crosswise. If one slot is
	/// empty this acts as a move; if both are empty nothing happens. BattleManager is notified once
	/// for every unequip and equip.
	/// </summary>
	public void SwitchEquip (int slot1, int slot2)
	{
		UI_Skill skill1 = null;
		UI_Skill skill2 = null;
		if (isSlotEmpty (slot1) == false) {
			skill1 = equipSkills [slot1];
			UnequipSkill (slot1);
		}
		if (isSlotEmpty (slot2) == false) {
			skill2 = equipSkills [slot2];
			UnequipSkill (slot2);
		}
		if (skill1 != null) {
			EquipSkill (slot2, skill1);	
		}
		if (skill2 != null) {
			EquipSkill (slot1, skill2);
		}
	}

	/// <summary>
	/// Builds a new map from slot index to an EquipGroup, made from each skill's level and the
	/// skill group for its groupType.
	/// </summary>
	public Dictionary<int, EquipGroup> GetEquipGroup ()
	{
		Dictionary<int, EquipGroup> result = new Dictionary<int, EquipGroup>();
		foreach (var t in equipSkills) {
			EquipGroup group = new EquipGroup (t.Value.Level, MonoSinglton<GameManager>.Instance.GetSkillGroup (t.Value.groupType));
			result.Add (t.Key, group);
		}
		return result;
	}
}
