/*
 * Shows one selectable cell in UI_MakeEquipment's list of craftable equipment. SetMakeEquip fills
 * the cell from the equipment identity and quality setup and clears its highlight. A click reports
 * the cell's index back to the host UI. SetSelect toggles the highlight.
 */
using UnityEngine;
using UnityEngine.UI;

public class MakeEquipTemp : MonoBehaviour
{
    public Image qualityBg;
    public Image equipIcon;
    public Image selectedIm;
    public Button selButton;

    public int index;
    public EquipmentData.QualitySetup qualitySetup;
    UI_MakeEquipment HostUI;
    public string equipmentIdentity;
    private void Awake()
    {
        // Registered once in Awake, so calling SetMakeEquip again on a reused cell does not stack
        // listeners.
        selButton.onClick.AddListener(onSel);
    }

    public void SetMakeEquip(string equipmentIdentity,EquipmentData.QualitySetup qualitySetup,int index,UI_MakeEquipment hostUI)
    {
        this.equipmentIdentity = equipmentIdentity;
        this.qualitySetup = qualitySetup;
        this.HostUI = hostUI;
        this.index = index;
        // The qualityLevel enum value is used directly as an index into QualityIcon.
        this.qualityBg.sprite = MonoSinglton<GameConfigMgr>.Instance.gameConfig.QualityIcon[(int) qualitySetup.qualityLevel];
        this.equipIcon.sprite = qualitySetup.icon;
        selectedIm.gameObject.SetActive(false);
    }

    void onSel()
    {
        HostUI.SelectMakeItem(index);
    }

    public void SetSelect(bool sel)
    {
        selectedIm.gameObject.SetActive(sel);
    }
}
