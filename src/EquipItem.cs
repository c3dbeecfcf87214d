/*
 * Shows one piece of equipment as a clickable cell. SetupEquip fills the lock, quality background,
 * icon, level text and red point, and stores the equipment and suit flag. Clicking the background
 * then opens UI_EquipDetail with the stored values, so SetupEquip must run before a click.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipItem : MonoBehaviour
{
	public Button BgQuality;
	public Image Icon;
	[HideInInspector] public bool isSuit;

	public GameObject Lock;

	private PlayerEquipment _equipment;

	public PlayerEquipment equipment{
		get
		{
			return _equipment;
		}
	}

	public Text levelText;
	public GameObject redPoint;

	void OnEnable()
	{
		// Added on every enable and removed on disable, so a click opens the detail view once.
		BgQuality.onClick.AddListener(showDetail);
	}

	void OnDisable()
	{
		BgQuality.onClick.RemoveListener(showDetail);
	}

	public void SetupEquip(PlayerEquipment equipment, bool isSuit = false,bool resetPos = true)
	{
		Lock.SetActive(equipment.isLock);
		BgQuality.gameObject.GetComponent<Image>().sprite = equipment.getQualitySprite();
		_equipment = equipment;
		this.isSuit = isSuit;
		// With resetPos false, the cell keeps its current layout position and scale.
		if (resetPos)
		{
			GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
			transform.localScale = Vector3.one;
		}
		
		gameObject.SetActive(true);
		Icon.sprite = equipment.qualitySetup.icon;
		// Shows the level minus one, and nothing at level 1; for example, level 4 shows "3 级".
		levelText.text = equipment.equipmentLevel == 1 ? "" : (equipment.equipmentLevel - 1) + " 级";
		// The red point is lit only when MatMeetLvUp reports that a level-up can be paid for.
		redPoint.SetActive(equipment.MatMeetLvUp());
	}

	public void showDetail()
	{
		MonoSinglton<UIMgr>.Instance.OpenUI<UI_EquipDetail>("UI_EquipDetail").SetupEquip(_equipment, isSuit);
	}
}
