/*
 * Backs the equipment and pack screen: the hero model preview, the four equipped slots, the
 * unequipped-item grid, and the blueprint grid. OnView pauses the battle and rebuilds the slots,
 * grid and blueprints; OnDisview resumes the battle. Equipment tiles are borrowed from ObjPool
 * under the key "EquipItem" and returned before each rebuild. The grid can be sorted, and
 * low-quality items can be scrapped for equipment material, after which ShowSteelEffect refreshes
 * the pack. The hero model plays a random free animation when tapped and is locked until
 * ResetIdleAnim re-enables the tap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UI_Pack : UIBase
{
	[Header("武器装备")]
	public Image Weapon;
	[Header("护甲装备")]
	public Image Armor;
	[Header("鞋子装备")]
	public Image Shoot;
	[Header("饰品装备")]
	public Image Accessory;

	[Header("皮肤选择")]
	public Button btnSelect;

	[Header("排序")]
	public Button btnSort;

	[Header("一键拆掉")]
	public Button btnDestroy;

	public Text EquipMatText;
	public Transform HeroGroup;
	public Transform PackGroup;
	public RectTransform[] contentChild;

	[Header("英雄模型Parent")]
	public RectTransform heroParent;
	public Text HeroNameText;

	public Text HpText;
	public Text AttackText;
	public GameObject ConfirmPop;
	public Button Cancel;
	public Button ConfirmBtn;
	public GameObject heroObject;
	public RuntimeAnimatorController IdleController;
	public Button HeroMask;

	/// <summary>
	/// Trigger hashes are computed once and reused for every SetTrigger call.
	/// </summary>
	private static readonly int Idle = Animator.StringToHash("Idle");
	private static readonly int Free_1 = Animator.StringToHash("Free_1");
	private static readonly int Free_2 = Animator.StringToHash("Free_2");

	[Header("皮肤红点")]
	public GameObject SkinRedpoint;
	public Button backButton;

	[Header("图纸Group")]
	public LayoutGroup BlueprintGroup;
	[Header("图纸UI模版")]
	public UI_Blueprint BlueprintTemp;

	private void Awake()
	{
		foreach (var rectTransform in contentChild)
		{
			// Each content page is stretched to the full canvas width while keeping its own
			// height.
			rectTransform.sizeDelta = new Vector2(MonoSinglton<UIMgr>.Instance.canvasWidth, rectTransform.rect.size.y);
		}
		SetUpHeroSkin();

		HeroMask.onClick.AddListener(() =>
		{
			if(heroObject == null)
			{
				return;
			}
			// Random.Range with int bounds excludes the upper bound, so this is 0 or 1, choosing
			// evenly between the two free animations.
			int random = UnityEngine.Random.Range(0, 2);
			heroObject.GetComponent<Animator>().SetTrigger(random == 0 ? Free_1 : Free_2);
			// Taps stay blocked until ResetIdleAnim re-enables the mask.
			HeroMask.interactable = false;

		});
	}
	public void SetUpHeroSkin()
	{
		for (var i = 0; i < heroParent.childCount; i++)
		{
			// Children whose name contains "Light" are kept; every other child, including an
			// earlier hero model, is destroyed.
			if (!heroParent.GetChild(i).name.Contains("Light"))
				Destroy(heroParent.GetChild(i).gameObject);
		}
		var heroInfo = MonoSinglton<GameConfigMgr>.Instance.gameConfig.HeroSkinData.HeroInfos[MonoSinglton<GameManager>.Instance.GetAdditionData().curHeroSkinIndex];
		HeroNameText.text = heroInfo.heroName;
		heroObject = Instantiate(heroInfo.HeroObject, heroParent);
		foreach (var trans in heroObject.GetComponentsInChildren<Transform>())
		{
			// Layer 5 is Unity's built-in UI layer, applied to the whole model hierarchy.
			trans.gameObject.layer = 5;
		}
		heroObject.GetComponent<Animator>().runtimeAnimatorController = IdleController;
		heroObject.AddComponent<IdleAnimReceiver>();
	}

	public void ResetIdleAnim()
	{
		heroObject.GetComponent<Animator>().SetTrigger(Idle);
		HeroMask.interactable = true;
	}

	public override void OnView()
    {
        base.OnView();
        MonoSinglton<GameManager>.Instance.PauseBattle();

		SetUpHero();
		SetUpPack();
		HeroMask.interactable = true;
		SkinRedpoint.SetActive(MonoSinglton<GameManager>.Instance.GetAdditionData().showSkinRed);

		SetUpBlueprint();
	}

	public void SetUpHero()
	{
        // Tiles from the previous view go back to the pool first, so repeated OnView calls do not
        // stack duplicates in the slots.
        foreach (var ei in HeroGroup.GetComponentsInChildren<EquipItem>())
        {
            MonoSinglton<ObjPool>.Instance.Push("EquipItem",ei.gameObject);
        }
        CEquipment playerEquipment = MonoSinglton<BattleManager>.Instance.playerCtl.GetComponent<CEquipment>();
        PlayerEquipment weapon = playerEquipment.GetPlayerEquipment(EquipmentData.EquipmentTpye.Weapon);
        PlayerEquipment armor = playerEquipment.GetPlayerEquipment(EquipmentData.EquipmentTpye.Armor);
        PlayerEquipment shoe = playerEquipment.GetPlayerEquipment(EquipmentData.EquipmentTpye.Shoe);
        PlayerEquipment item = playerEquipment.GetPlayerEquipment(EquipmentData.EquipmentTpye.Item);
        EquipMatText.text = MonoSinglton<GameManager>.Instance.getEquipMat().ToString();
        // Each of the four slots only gets a tile when that slot has an item equipped.
        if (weapon != null)
        {
            var equipItem = MonoSinglton<ObjPool>.Instance.Pop("EquipItem");
            equipItem.transform.SetParent(Weapon.transform);
            equipItem.GetComponent<EquipItem>().SetupEquip(weapon, true);
            equipItem.transform.localScale = Vector3.one * 1.2110091f;
        }
        if (armor != null)
        {
            var equipItem = MonoSinglton<ObjPool>.Instance.Pop("EquipItem");
            equipItem.transform.SetParent(Armor.transform);
            equipItem.GetComponent<EquipItem>().SetupEquip(armor, true);
            equipItem.transform.localScale = Vector3.one * 1.2110091f;
        }
        if (shoe != null)
        {
            var equipItem = MonoSinglton<ObjPool>.Instance.Pop("EquipItem");
            equipItem.transform.SetParent(Shoot.transform);
            equipItem.GetComponent<EquipItem>().SetupEquip(shoe, true);
            equipItem.transform.localScale = Vector3.one * 1.2110091f;
        }
        if (item != null)
        {
            var equipItem = MonoSinglton<ObjPool>.Instance.Pop("EquipItem");
            equipItem.transform.SetParent(Accessory.transform);
            equipItem.GetComponent<EquipItem>().SetupEquip(item, true);
            equipItem.transform.localScale = Vector3.one * 1.2110091f;
        }

		// Listeners are cleared before being added because SetUpHero runs on every OnView;
		// otherwise each open would add another handler.
		btnDestroy.onClick.RemoveAllListeners();
		btnSort.onClick.RemoveAllListeners();
        btnDestroy.onClick.AddListener(() =>
        {
            ConfirmPop.SetActive(true);
            Cancel.onClick.RemoveAllListeners();
            Cancel.onClick.AddListener(() =>
            {
                ConfirmPop.SetActive(false);
            });
            ConfirmBtn.onClick.RemoveAllListeners();
            ConfirmBtn.onClick.AddListener(() =>
            {
                EasyDestroy();
                ConfirmPop.SetActive(false);
            });
        });
        //更改排序方式
        btnSort.onClick.AddListener(() =>
        {
            MonoSinglton<GameManager>.Instance.ChangeSortType();
            SetUpPack();
        });

		btnSelect.onClick.RemoveAllListeners();
		btnSelect.onClick.AddListener(()=> {
			MonoSinglton<UIMgr>.Instance.OpenUI<UI_HeroSkin>("UI_HeroSkin");
			SkinRedpoint.SetActive(false);
		});

		// The stored bonus is a fraction, so 0.25 is shown as 25%.
		HpText.text = string.Format("血量: {0}%", MonoSinglton<BattleManager>.Instance.playerCtl.Status.equip_hp_addtion * 100f);
		AttackText.text = string.Format("攻击: {0}%", MonoSinglton<BattleManager>.Instance.playerCtl.Status.equip_atk_addtion * 100f);
	}

    public override void OnDisview()
    {
        base.OnDisview();
        MonoSinglton<GameManager>.Instance.ResumeBattle();
        btnDestroy.onClick.RemoveAllListeners();
        btnSort.onClick.RemoveAllListeners();
    }

    public void Back()
    {
        MonoSinglton<UIMgr>.Instance.CloseUI(Identity,false);
    }

    public void EasyDestroy()
    {
        //获取新装备与短缺装备
        List<string> items = MonoSinglton<GameManager>.Instance.GetAdditionData().newShortageEquipments;
        // The loop walks a copy, so its enumeration does not depend on the saved list that the
        // removals act on.
        List<string> clone = new List<string>();
        clone.AddRange(items);
        if (clone.Count == 0)
        {
            return;
        }
        int steel = 0;
        // Only unlocked items of Green quality or lower are scrapped; their recyleMat values are
        // summed into the material reward.
        foreach (var equip in clone.Select(equipment => new PlayerEquipment(equipment)).Where(equip => !equip.isLock).Where(equip => equip.qualityLevel <= QualityLevel.Green))
        {
            steel += equip.qualitySetup.recyleMat;
            MonoSinglton<GameManager>.Instance.RemoveEquipment(equip, false);
        }
        // The effect and refresh still run when nothing matched, granting 0.
        ShowSteelEffect(steel);
    }

    public void SetUpPack()
    {        
        //小于10件不显示拆解
        GameManager.AdditionSaveData addition = MonoSinglton<GameManager>.Instance.GetAdditionData();
        // Scrapping unlocks for good once used plus unequipped items reach 10; the flag is saved
        // so the button stays visible afterward.
        if (!addition.hasUnLockDestroy && addition.newUsedEquipments.Count + addition.newShortageEquipments.Count >= 10)
        {
            addition.hasUnLockDestroy = true;
            MonoSinglton<GameManager>.Instance.Save();
        }
        btnDestroy.gameObject.SetActive(addition.hasUnLockDestroy);
        btnSort.GetComponentInChildren<Text>(true).text = addition.SortType == SortType.SortByEquip ? "按装备排序" : "按品质排序";
        foreach (var ei in PackGroup.GetComponentsInChildren<EquipItem>())
        {
            MonoSinglton<ObjPool>.Instance.Push("EquipItem", ei.gameObject);
        }
        var packSize = PackGroup.GetComponent<RectTransform>().rect.size;
        var items = addition.newShortageEquipments;
        // This sorts the saved unequipped list in place, so the new order persists in the addition
        // data.
        items.Sort(SortShortage);
        // Columns assume 130 units per tile across the canvas width minus 80: a width of 750 gives
        // 670/130 = 5 columns, and integer spacing (670 - 5*109)/4 = 31.
        int number = (int) ((MonoSinglton<UIMgr>.Instance.canvasWidth-80f) / 130);
        int raw = ( (int) (MonoSinglton<UIMgr>.Instance.canvasWidth-80f) - 109 * number)/ (number - 1);
        PackGroup.GetComponent<GridLayoutGroup>().spacing = new Vector2(raw, 10f);
        PackGroup.GetComponent<GridLayoutGroup>().constraintCount = number;
        // Rows are rounded up: 12 items in 5 columns give 3 rows and a height of 3*139 = 417.
        int raws = items.Count % number == 0 ? items.Count / number : (items.Count / number) + 1;
        PackGroup.GetComponent<RectTransform>().sizeDelta = new Vector2(packSize.x,139*raws);

        foreach (var item in items)
        {
            // A "null" entry, in any letter case, ends the fill, so entries after it are not
            // shown.
            if ("null".Equals(item.ToLower()))
            {
                return;
            }
            var equipItem = MonoSinglton<ObjPool>.Instance.Pop("EquipItem");
            equipItem.transform.SetParent(PackGroup);
            equipItem.GetComponent<EquipItem>().SetupEquip(new PlayerEquipment(item));
        }
    }
    /// <summary>
    /// 新装备排列
    /// </summary>
    private int SortShortage(string s, string s1)
    {
        var equip1 = new PlayerEquipment(s);
        var equip2 = new PlayerEquipment(s1);
        // Sort by equip orders by equipment type ascending, then quality from highest to lowest,
        // then name by ordinal comparison; sort by quality puts quality first and type second.
        if (MonoSinglton<GameManager>.Instance.GetAdditionData().SortType == SortType.SortByEquip)
        {
            //种类
            if (equip1.equipmentData.equipmentTpye.CompareTo(equip2.equipmentData.equipmentTpye) != 0)
                return equip1.equipmentData.equipmentTpye.CompareTo(equip2.equipmentData.equipmentTpye);
            //品质
            if (equip1.qualityLevel.CompareTo(equip2.qualityLevel) != 0)
                return -equip1.qualityLevel.CompareTo(equip2.qualityLevel);
            return string.Compare(equip1.qualitySetup.equipmentName, equip2.qualitySetup.equipmentName, StringComparison.Ordinal);
        }
        //按照品质
        if (equip1.qualityLevel.CompareTo(equip2.qualityLevel) != 0)
            return -equip1.qualityLevel.CompareTo(equip2.qualityLevel);
        //种类
        if (equip1.equipmentData.equipmentTpye.CompareTo(equip2.equipmentData.equipmentTpye) != 0)
            return equip1.equipmentData.equipmentTpye.CompareTo(equip2.equipmentData.equipmentTpye);
        return string.Compare(equip1.qualitySetup.equipmentName, equip2.qualitySetup.equipmentName, StringComparison.Ordinal);

    }

    public void ShowSteelEffect(int num)
    {
        MonoSinglton<GameManager>.Instance.GainEquipMat(num, "");
        // The callback updates the material text and rebuilds the pack only after the effect
        // finishes.
        MonoSinglton<GameManager>.Instance.ShowSteelAddEffect(Vector3.zero, EquipMatText.transform, transform, () => { EquipMatText.text = MonoSinglton<GameManager>.Instance.getEquipMat().ToString(); SetUpPack(); }, 10);
    }
    // Update is called once per frame
    private void Update()
    {

    }

    public void SetUpBlueprint()
    {
        //图纸类型
        int type = Singlton<BlueprintManager>.Instance.GetBlueprintTypeCount();
        var packSize = BlueprintGroup.GetComponent<RectTransform>().rect.size;
        // Same column math as the pack in floats: a width of 750 gives 5 columns and spacing
        // 31.25, with 20 units between rows.
        int number = (int)((MonoSinglton<UIMgr>.Instance.canvasWidth - 80f) / 130);
        float raw = (MonoSinglton<UIMgr>.Instance.canvasWidth - 80f - 109f * number) / (number - 1);
        BlueprintGroup.GetComponent<GridLayoutGroup>().spacing = new Vector2(raw, 20f);
        BlueprintGroup.GetComponent<GridLayoutGroup>().constraintCount = number;
        // The row count is based on the number of blueprint types, not on how many tiles are
        // created below.
        int raws = type % number == 0 ? type / number : (type / number) + 1;
        BlueprintGroup.GetComponent<RectTransform>().sizeDelta = new Vector2(packSize.x, 139 * raws);
        //清除Group
        for (int i = 0; i < BlueprintGroup.transform.childCount; i++)
        {
            // Destroy is deferred until the end of the frame, so each child is deactivated first
            // to drop it from this frame's layout right away.
            BlueprintGroup.transform.GetChild(i).gameObject.SetActive(false);
            Destroy(BlueprintGroup.transform.GetChild(i).gameObject);
        }
        foreach (var pair in Singlton<BlueprintManager>.Instance.blueprintCache)
        {
            foreach (var level in pair.Value)
            {
                // A tile is created for each type and level in the cache whose count is above
                // zero.
                if (Singlton<BlueprintManager>.Instance.GetBlueprintCount(pair.Key, level.Key) > 0)
                {
                    var obj = Instantiate(BlueprintTemp.gameObject, BlueprintGroup.transform);
                    obj.GetComponent<UI_Blueprint>().SetBlueprint(pair.Key, level.Key);
                }
            }
        }
    }
}
