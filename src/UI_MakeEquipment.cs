/*
 * Shows one blueprint (an equipment type at a quality level), lists each equipment of that type as
 * a selectable entry, and crafts the selected one. SetBlueprint is the entry point: it fills the
 * header from blueprint config, rebuilds the entries from the MakeEquipTemp template, and selects
 * the first entry, which fills the property rows and the material count. Each entry is given its
 * own index and this panel. curSelIndex is the state shared by SelectMakeItem, RefreshMatText and
 * MakeItem. Crafting spends blueprints and material, grants the equipment, opens the pack and
 * closes this panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class UI_MakeEquipment : UIBase
{
    public Text BlueTitle;
    public Image BlueIconBg, BlueIcon;
    public Text BlueDesText;
    public HorizontalLayoutGroup Content;
    /// <summary>
    /// The template is only used for cloning: SetMakeItem instantiates it under Content, and the
    /// template itself is never added to makeEquips.
    /// </summary>
    public MakeEquipTemp makeEquipTemp;
    public Text needMatText;
    public List<MakeEquipTemp>  makeEquips=new List<MakeEquipTemp>();
    /// <summary>
    /// Index into makeEquips of the highlighted entry. It is kept across SetBlueprint calls, so it
    /// can lie beyond the rebuilt list until SelectMakeItem replaces it.
    /// </summary>
    public int curSelIndex;

    public Button backButton,makeButton;

    [Header("属性显示条目")]
    public Text[] propertityTexts;
    [Header("属性值条目")]
    public Text[] propertityValueTexts;



    public EquipmentData.EquipmentTpye equipmentTpye;
    void Start()
    {
        backButton.onClick.AddListener(Back);
        makeButton.onClick.AddListener(MakeItem);
    }
    void Back()
    {
        MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
    }
    public override void OnView()
    {
        base.OnView();
        // Opening pauses the battle; OnDisview below does not resume it.
        MonoSinglton<GameManager>.Instance.PauseBattle();
    }
    public override void OnDisview()
    {
        base.OnDisview();
    }
    public void SetBlueprint(EquipmentData.EquipmentTpye equipmentTpye,QualityLevel qualityLevel)
    {
        this.equipmentTpye = equipmentTpye;
        var blueData=MonoSinglton<GameConfigMgr>.Instance.blueprintData.FindBlueprintQuality(equipmentTpye,qualityLevel);
        BlueTitle.text = blueData.Name;
        var ico=blueData.Icon;
        // The background sprite is chosen by using the quality's enum value as an index, so
        // QualityIcon needs one sprite for every quality value.
        BlueIconBg.sprite = MonoSinglton<GameConfigMgr>.Instance.gameConfig.QualityIcon[(int)qualityLevel];
       
        BlueIcon.sprite = ico;
        BlueDesText.text = blueData.Description;

        // Old entries are cleared before new ones are built, and selection resets to the first
        // entry; the old curSelIndex may point past the new list and is not unselected then.
        ClearMakeItem();
        SetMakeItem(equipmentTpye,qualityLevel);
        SelectMakeItem(0);
    }
    void ClearMakeItem()
    {
        makeEquips.Clear();
        // Destroy only takes effect at the end of the frame, so childCount does not change during
        // this loop and every child is visited. SetActive(false) hides each child at once, so the
        // layout group lays out only the entries built in the same frame.
        for (int i= 0; i< Content.transform.childCount; i++)
        {
            Content.transform.GetChild(i).gameObject.SetActive(false);
            Destroy(Content.transform.GetChild(i).gameObject);
        }
    }
    void SetMakeItem(EquipmentData.EquipmentTpye equipmentTpye,QualityLevel qualityLevel)
    {
        var equipmentDatas=MonoSinglton<GameConfigMgr>.Instance.FindEquipmentByType(equipmentTpye);
        // index rises in step with the list, so the entry stored at makeEquips[i] is also given i
        // as its own index.
        int index = 0;
        foreach (var equip in equipmentDatas)
        {
            EquipmentData.QualitySetup qualitySetup = equip.FindQualityByLevel(qualityLevel);
            MakeEquipTemp makeEquipTemp = Instantiate(this.makeEquipTemp.gameObject, Content.transform).GetComponent<MakeEquipTemp>();
            makeEquipTemp.SetMakeEquip(equip.Identity,qualitySetup,index,this);
            makeEquips.Add(makeEquipTemp);
            index += 1;
        }
    }
    public void SelectMakeItem(int index)
    {
        // An index past the list is ignored and nothing changes. The previous entry is unselected
        // only while curSelIndex still falls inside the list.
        if(index < makeEquips.Count)
        {
            if (curSelIndex < makeEquips.Count)
            {
                makeEquips[curSelIndex].SetSelect(false);
            }
            var qualitySetup=makeEquips[index].qualitySetup;
            makeEquips[index].SetSelect(true);
            curSelIndex = index;
            // The property rows show the first level setup of the chosen quality.
            SetPropertity(qualitySetup.levelSetUps[0]);
            RefreshMatText();
        }
    }
    public void RefreshMatText()
    {
        var qualitySetup = makeEquips[curSelIndex].qualitySetup;
        // Rich-text colour is green when the held material covers the cost and red otherwise. For
        // example, 30 held against 50 needed gives "<color=red>30</color>/50".
        string matStr = MonoSinglton<GameManager>.Instance.GetAdditionData().equipMat >= qualitySetup.gainNeedMat ? "<color=green>" : "<color=red>";
        needMatText.text = string.Format(matStr+"{0}</color>/{1}", MonoSinglton<GameManager>.Instance.GetAdditionData().equipMat, qualitySetup.gainNeedMat);
    }
    public void SetPropertity(EquipmentData.LevelSetUp levelSetUp)
    {
        // Every row is hidden first; then one row per effect is filled and shown, so rows beyond
        // the effect count stay hidden. propertityValueTexts is indexed in step with
        // propertityTexts, so it must be at least as long. The number of effects must not exceed
        // the number of rows.
        int i1 = 0;
        foreach (var text in propertityTexts)
        {
            text.gameObject.SetActive(false);
            propertityValueTexts[i1].gameObject.SetActive(false);
            i1 += 1;
        }
        int i = 0;
        foreach (var effect in levelSetUp.equipmentEffects)
        {
            // Each effect string is split at commas: part 0 goes to the label row and part 1 to
            // the value row, so the string needs at least one comma.
            var effectStr = EquipmentHelper.GetEquipmentEffectStr(effect).Split(',');
            propertityTexts[i].text = effectStr[0];
            propertityValueTexts[i].text = effectStr[1];
            propertityTexts[i].gameObject.SetActive(true);
            propertityValueTexts[i].gameObject.SetActive(true);
            i += 1;
        }
    }
    public void MakeItem()
    {
        var identity = makeEquips[curSelIndex].equipmentIdentity;
        var qualitySetup = makeEquips[curSelIndex].qualitySetup;
        // Blueprints are only checked here and are spent after the material call returns true, so
        // a refused material call leaves the blueprints untouched. Each failure shows its own
        // shortage popup.
        if (Singlton<BlueprintManager>.Instance.CanCostBlueprint(equipmentTpye, qualitySetup.qualityLevel, qualitySetup.gainNeedBlueprint))
        {
            if (MonoSinglton<GameManager>.Instance.CostEquipMat(qualitySetup.gainNeedMat,""))
            {
                Singlton<BlueprintManager>.Instance.CostBlueprint(equipmentTpye, qualitySetup.qualityLevel, qualitySetup.gainNeedBlueprint);
                MonoSinglton<GameManager>.Instance.GainEquipment(new PlayerEquipment(identity,qualitySetup.qualityLevel));
                MonoSinglton<UIMgr>.Instance.OpenUI<UI_Pack>("UI_Pack");

                // The analytics event records the type, identity and quality of the crafted item,
                // and is sent only on success.
                string key = "equipment_get";
                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add("equipment_type", equipmentTpye.ToString());
                dict.Add("equipment_identity", identity);
                dict.Add("equipment_quality", qualitySetup.qualityLevel.ToString());
                Tea.onEvent(key, dict);

                Back();
            }
            else
            {
                Utils.ShowSignPopups2("铁块不足");
            }
        }
        else
        {
            Utils.ShowSignPopups2("图纸不足");
        }
    }
}
