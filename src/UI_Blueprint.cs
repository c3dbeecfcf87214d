/*
 * A clickable blueprint tile. SetBlueprint stores an equipment type and quality, then shows the
 * matching blueprint icon, a quality background and the owned count. Clicking opens the
 * make-equipment UI preset to the same pair.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Blueprint : MonoBehaviour
{
	public Image bgImage;
	public Image iconImage;
	public Text countText;
	public Button button;
	public EquipmentData.EquipmentTpye equipmentTpye;
	public QualityLevel qualityLevel;

	public void Awake ()
	{
		// Awake caches the Button on this same object and wires its click, so the tile needs a
		// Button component.
		button = GetComponent<Button>();
		GetComponent<Button> ().onClick.AddListener (onClick);
	}

	public void SetBlueprint (EquipmentData.EquipmentTpye eqType, QualityLevel quType)
	{
		equipmentTpye = eqType;
		qualityLevel = quType;
		BlueprintQuality blueprintQuality = MonoSinglton<GameConfigMgr>.Instance.blueprintData.FindBlueprintQuality (equipmentTpye, qualityLevel);
		// The quality enum's integer value indexes QualityIcon, so the list must follow the enum
		// order.
		bgImage.sprite = MonoSinglton<GameConfigMgr>.Instance.gameConfig.QualityIcon [(int)quType];
		iconImage.sprite = blueprintQuality.Icon;
		// The count is read once here, so it goes stale until SetBlueprint is called again.
		countText.text = Singlton<BlueprintManager>.Instance.GetBlueprintCount(eqType, quType).ToString();
	}

	public void onClick ()
	{
		UI_MakeEquipment m = MonoSinglton<UIMgr>.Instance.OpenUI<UI_MakeEquipment> ("UI_MakeEquipment");
		m.SetBlueprint (equipmentTpye, qualityLevel);
	}
}
