/*
 * Keeps one reusable icon per buff type under a layout group. Adding a type creates the icon from
 * the template only the first time and later just shows it again. Removing and clearing only hide
 * icons; they are never destroyed here.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_BuffArea : MonoBehaviour
{
	private Dictionary<CBuffType, UI_Buff> addedBuff = new Dictionary<CBuffType, UI_Buff>();
	public UI_Buff BuffTemplate;
	public LayoutGroup group;

	public void AddBuffIcon (CBuffType buffType)
	{
		// Buff types with no configured icon are skipped, so they never get a dictionary entry.
		if (MonoSinglton<GameConfigMgr>.Instance.gameConfig.GetBuffIcon (buffType) == null) {
			return;
		}
		if (addedBuff.ContainsKey (buffType) == false) {
			UI_Buff buff = Instantiate<UI_Buff> (BuffTemplate, group.transform);
			buff.SetupBuff (buffType);
			addedBuff.Add (buffType, buff);
		}
		addedBuff [buffType].gameObject.SetActive (true);
	}

	public void RemoveBuffIcon (CBuffType buffType)
	{
		if (addedBuff.ContainsKey (buffType)) {
			addedBuff [buffType].gameObject.SetActive (false);
		}
	}

	public void ClearAllBuffIcon ()
	{
		foreach (var t in addedBuff) {
			t.Value.gameObject.SetActive (false);
		}
	}
}
