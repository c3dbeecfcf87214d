/*
 * Shows one free-treasure equipment slot, chosen by index, built from a string saved in
 * GameManager's addition data. Whether the slot was claimed is read from that string. An unclaimed
 * slot gets a button that plays a rewarded ad, then marks the string, grants the equipment and
 * redraws.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Reward_Treasure : MonoBehaviour
{
    public int index;
    public EquipItem EquipItem;
    public GameObject AlreadyGet;
    public Text EquipName;
    public Button ADGet;
    public bool hasChanged = false;
    public void UpdateUI(float width=260)
    {
        // Any width other than 260 scales the item and the button once by width / 200, guarded by
        // hasChanged. For example, width 300 multiplies both by 1.5.
        if (System.Math.Abs(width - 260) > 0.5 && !hasChanged)
        {
            hasChanged = true;
            RectTransform itemRect = EquipItem.GetComponent<RectTransform>();
            itemRect.localScale *= width / 200;
            RectTransform buttonRect = ADGet.GetComponent<RectTransform>();
            buttonRect.localScale *= width / 200;
        }
        string data = GameManager.Instance.GetAdditionData().treasureFreeEquip[index];
        PlayerEquipment playerEquipment = new PlayerEquipment(data);
        EquipItem.SetupEquip(playerEquipment);
        EquipItem.BgQuality.interactable = false;
        EquipName.text = playerEquipment.qualitySetup.equipmentName;
        // An entry counts as claimed once it has more than three comma-separated fields. The ",1"
        // appended after a completed ad adds one more field.
        bool isReceived = data.Split(',').Length > 3;
        AlreadyGet.SetActive(isReceived);
        ADGet.gameObject.SetActive(!isReceived);
        // Listeners are cleared first because UpdateUI runs again after each claim.
        ADGet.onClick.RemoveAllListeners();
        if (!isReceived)
        {
            ADGet.onClick.AddListener(() =>
            {
                if (!GDTAD.couldShow())
                {
                    UI_Tips.ShowTips("广告正在准备中，请稍后...");
                    return;
                }
                GDTAD.ADFinishCallBack = (bool adComplete) =>
                {
                    if (!adComplete)
                    {
                        return;
                    }
                    data += ",1";
                    GameManager.Instance.GetAdditionData().treasureFreeEquip[index] = data;
                    GameManager.Instance.GainEquipment(playerEquipment);
                    // The redraw uses the default width of 260, so no further scaling happens.
                    UpdateUI();
                };
                GDTAD.ShowReward("getFreeEquip");
            });
        }
    }
}
