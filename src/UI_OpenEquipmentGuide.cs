/*
 * Runs a one-time tutorial overlay for the equipment system. OnView freezes battle and saving.
 * Each step then copies a real control from another panel onto this overlay at the same spot,
 * points the copy at the next step, and aims a bobbing Thumb and a hint bubble at it. Steps chain
 * through clicks and TimerManager delays: pack button, first pack item, upgrade, equip, filled
 * slot, status area, back button. Fields such as ui_Pack, ui_EquipDetail and equipItem are set by
 * earlier steps and read by later ones, so the steps only work in this order.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UI_OpenEquipmentGuide : UIBase
{
    public RectTransform Thumb;
    public RectTransform hintRect;
    public Text hintText;
    public Button packButton;
    public Button enhanceButton;
    public Button suitButton;
    /// <summary>
    /// Holds the copy made in onSelEquipment. Its equipment later decides which pack slot
    /// onShowItem highlights.
    /// </summary>
    public EquipItem equipItem;
    /// <summary>
    /// Copy of the pack slot that matches the equipped item's type. onShowStatus hides it.
    /// </summary>
    public GameObject suitItem;
    public Button backButton;

    /// <summary>
    /// Set when onOpenPack opens the pack. Later steps read its item list, slots and buttons.
    /// </summary>
    private UI_Pack ui_Pack;
    /// <summary>
    /// Found by name right after showDetail. onShowEnhance, onEnhance, onShowSuit and onSuit use
    /// its buttons and actions.
    /// </summary>
    private UI_EquipDetail ui_EquipDetail;
    
    private void Start()
    {
    }

    public override void OnView()
    {
        base.OnView();
        //设置全局值
        MonoSinglton<GameManager>.Instance.PauseBattle();
        MonoSinglton<GameManager>.Instance.SetCanSave(false);
        // Moves the whole overlay 300 units along z, in addition to wherever it was placed.
        GetComponent<RectTransform>().anchoredPosition3D += new Vector3(0, 0, -300);
        //获取背包按钮
        UI_Main main = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
        // Copies the main screen's pack button onto this overlay, at the same world position and
        // scale. The player clicks the copy, not the original.
        packButton = Instantiate(main.PackButton.gameObject, transform).GetComponent<Button>();
        packButton.image.rectTransform.position = main.PackButton.transform.position;
        packButton.image.rectTransform.localScale = main.PackButton.transform.localScale;
        // Clears the copied runtime listeners so a click runs only the guide step.
        packButton.onClick.RemoveAllListeners();
        packButton.onClick.AddListener(onOpenPack);
        // Stops the previous looping tween first. Otherwise it would keep driving anchoredPosition
        // after the thumb is moved.
        Thumb.DOKill();
        Thumb.transform.position = packButton.transform.position;
        // Puts the thumb 70 units below the target and then loops 10 units further down and back.
        // For example, if the target lands at y = 200, the thumb rests at 130 and bobs between 130
        // and 120 every second.
        Thumb.anchoredPosition += new Vector2(0, -70);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
        
        // The hint is placed relative to the thumb's resting position, so it follows wherever the
        // thumb was put.
        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(150, -150);
        ShowHint("装备系统已开启");
        // Stays true until OnDisview clears it.
        MonoSinglton<GuideManager>.Instance.SetInGuide(true);
    }

    private void onOpenPack()
    {
        ui_Pack = MonoSinglton<UIMgr>.Instance.OpenUI<UI_Pack>("UI_Pack");
        packButton.gameObject.SetActive(false);
        Thumb.gameObject.SetActive(false);
        HideHint();
        // Opening the pack may place it above this overlay. Moving this overlay back to last
        // sibling draws it on top again.
        transform.SetAsLastSibling();
        // onSelEquipment reads the pack's contents, so it runs 0.5 s later instead of in this
        // call.
        MonoSinglton<TimerManager>.Instance.ApplyTimer(0.5f, onSelEquipment, true);
    }

    private void onSelEquipment()
    {
        // Takes the first child of PackGroup as the item to teach with. The pack must hold at
        // least one EquipItem there.
        EquipItem item = ui_Pack.PackGroup.GetChild(0).GetComponent<EquipItem>();
        QualityLevel nextLevel = item.equipment.qualityLevel + 1;
        // Grants exactly the upNeedMat amount that the next quality level lists, which is the
        // material the upgrade in onEnhance draws on.
        int Mat = item.equipment.equipmentData.FindQualityByLevel(nextLevel).upNeedMat;
        MonoSinglton<GameManager>.Instance.GainEquipMat(Mat,"装备引导");
        equipItem = Instantiate(item.gameObject, transform).GetComponent<EquipItem>();
        equipItem.SetupEquip(item.equipment, false, true);
        equipItem.transform.position = item.transform.position;
        equipItem.transform.localScale = item.transform.localScale;
        equipItem.GetComponent<RectTransform>().sizeDelta = item.GetComponent<RectTransform>().sizeDelta;
        equipItem.BgQuality.onClick.RemoveAllListeners();
        // Clicking the copy's quality background now moves the guide on instead of running the
        // item's own handler.
        equipItem.BgQuality.onClick.AddListener(onShowEquipDetail);
        Thumb.DOKill();
        Thumb.transform.position = equipItem.transform.position;
        Thumb.anchoredPosition += new Vector2(0, -70);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
        
        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(125, -125);
        ShowHint("点击装备可以看到详细信息");
    }

    private void onShowEquipDetail()
    {
        equipItem.gameObject.SetActive(false);
        // Opens the detail panel through the copy, which is hidden first so the panel shows
        // unobstructed.
        equipItem.showDetail();
        ui_EquipDetail = MonoSinglton<UIMgr>.Instance.FindUI<UI_EquipDetail>("UI_EquipDetail");
        transform.SetAsLastSibling();
        Thumb.gameObject.SetActive(false);
        HideHint();
        MonoSinglton<TimerManager>.Instance.ApplyTimer(0.5f, onShowEnhance, true);
    }

    private void onShowEnhance()
    {
        enhanceButton = Instantiate(ui_EquipDetail.btnUpgrade.gameObject, transform).GetComponent<Button>();
        enhanceButton.image.rectTransform.position = ui_EquipDetail.btnUpgrade.transform.position;
        enhanceButton.image.rectTransform.localScale = ui_EquipDetail.btnUpgrade.transform.localScale;
        enhanceButton.onClick.RemoveAllListeners();
        enhanceButton.onClick.AddListener(onEnhance);
        Thumb.DOKill();
        Thumb.transform.position = enhanceButton.transform.position;
        Thumb.anchoredPosition += new Vector2(0, -70);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
        
        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(-80, 235);
        ShowHint("回收没用的装备可以获得铁块，点击升级可以消耗铁块升级装备");
    }

    private void onEnhance()
    {
        enhanceButton.gameObject.SetActive(false);
        // Performs the real upgrade on the detail panel, using the material granted in
        // onSelEquipment.
        ui_EquipDetail.Upgrade();
        Thumb.gameObject.SetActive(false);
        HideHint();
        MonoSinglton<TimerManager>.Instance.ApplyTimer(0.5f, onShowSuit, true);
    }
    
    private void onShowSuit()
    {
        suitButton = Instantiate(ui_EquipDetail.btnSuit.gameObject, transform).GetComponent<Button>();
        suitButton.image.rectTransform.position = ui_EquipDetail.btnSuit.transform.position;
        suitButton.image.rectTransform.localScale = ui_EquipDetail.btnSuit.transform.localScale;
        suitButton.onClick.RemoveAllListeners();
        // RemoveAllListeners leaves Inspector-assigned listeners in place. This mutes persistent
        // listener 0, so the copy does not also trigger the detail panel's own handler.
        suitButton.onClick.SetPersistentListenerState(0, UnityEventCallState.Off);
        suitButton.onClick.AddListener(onSuit);
        Thumb.DOKill();
        Thumb.transform.position = suitButton.transform.position;
        Thumb.anchoredPosition += new Vector2(0, -70);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
        
        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(80, 225);
        ShowHint("好了，现在点击装备按钮");
    }

    private void onSuit()
    {
        ui_EquipDetail.Suit();
        suitButton.gameObject.SetActive(false);
        Thumb.gameObject.SetActive(false);
        HideHint();
        // The lambda reads equipItem's type when the timer fires, after Suit has run.
        MonoSinglton<TimerManager>.Instance.ApplyTimer(0.5f, () => onShowItem(equipItem.equipment.equipmentData.equipmentTpye), true);
    }

    private void onShowItem(EquipmentData.EquipmentTpye equipmentTpye)
    {
        // Holds the hint offset. Slots on one side get (125, -125) and the others (-125, -125), so
        // the hint appears on opposite sides.
        Vector2 anchoredPosition = Vector2.zero;
        if (equipItem.equipment.equipmentData.equipmentTpye == EquipmentData.EquipmentTpye.Weapon)
        {
            suitItem = Instantiate(ui_Pack.Weapon.gameObject, transform);
            anchoredPosition = new Vector2(125, -125);
        }
        else if (equipItem.equipment.equipmentData.equipmentTpye == EquipmentData.EquipmentTpye.Armor)
        {
            suitItem = Instantiate(ui_Pack.Armor.gameObject, transform);
            anchoredPosition = new Vector2(-125, -125);
        }
        else if (equipItem.equipment.equipmentData.equipmentTpye == EquipmentData.EquipmentTpye.Shoe)
        {
            // Shoe items map to the pack's Shoot slot.
            suitItem = Instantiate(ui_Pack.Shoot.gameObject, transform);
            anchoredPosition = new Vector2(125, -125);
        }
        else if (equipItem.equipment.equipmentData.equipmentTpye == EquipmentData.EquipmentTpye.Item)
        {
            suitItem = Instantiate(ui_Pack.Accessory.gameObject, transform);
            anchoredPosition = new Vector2(-125, -125);
        }

        EquipItem item = suitItem.GetComponentInChildren<EquipItem>();
        // Disables the BgQuality component on the slot copy, so the copy does not react to clicks
        // while it is highlighted.
        item.BgQuality.enabled = false;
        Thumb.DOKill();
        Thumb.transform.position = item.transform.position;
        Thumb.anchoredPosition += new Vector2(0, -70);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);

        hintRect.anchoredPosition = Thumb.anchoredPosition + anchoredPosition;
        ShowHint("现在你已经装备了第一件装备");
        // No click is needed here. The guide advances on its own after 3 s.
        MonoSinglton<TimerManager>.Instance.ApplyTimer(3f,onShowStatus,true);
    }

    void onShowStatus()
    {
        // Hides the slot copy so the real pack shows beneath the next pointer.
        suitItem.gameObject.SetActive(false);
        Thumb.DOKill();
        Thumb.transform.position = ui_Pack.btnSelect.transform.position;
        // Uses a 120-unit drop here instead of the usual 70 to clear btnSelect.
        Thumb.anchoredPosition += new Vector2(0, -120);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
        
        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(0, -125);
        ShowHint("你的血量和攻击力都获得了提升");
        // Advances automatically after another 3 s.
        MonoSinglton<TimerManager>.Instance.ApplyTimer(3f,onBack,true);
    }
    
    void onBack()
    {
        HideHint();
        backButton = Instantiate(ui_Pack.backButton.gameObject, transform).GetComponent<Button>();
        backButton.image.rectTransform.position = ui_Pack.backButton.transform.position;
        backButton.image.rectTransform.localScale = ui_Pack.backButton.transform.localScale;
        backButton.onClick.RemoveAllListeners();
        // As in onShowSuit, mutes persistent listener 0 so the copy only calls onFinish.
        backButton.onClick.SetPersistentListenerState(0, UnityEventCallState.Off);
        backButton.onClick.AddListener(onFinish);
        Thumb.DOKill();
        Thumb.transform.position = backButton.transform.position;
        Thumb.anchoredPosition += new Vector2(0, -70);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
    }

    private void onFinish()
    {
        // Closes this overlay first, then the pack. The guide is then marked finished so
        // GuideManager and ShowEQGuide stop offering it.
        MonoSinglton<UIMgr>.Instance.CloseUI(Identity, true);
        MonoSinglton<UIMgr>.Instance.CloseUI("UI_Pack", false);
        MonoSinglton<GuideManager>.Instance.FinishConditionGuide(GuideManager.ConditionGuideState.OpenEquipmentGuide);
        MonoSinglton<GameManager>.Instance.ShowEQGuide = false;
    }

    public override void OnDisview()
    {
        base.OnDisview();
        //取消全局值
        MonoSinglton<GuideManager>.Instance.SetInGuide(false);
        // Undoes the SetCanSave(false) from OnView, then saves immediately so the completed guide
        // and granted material are stored.
        MonoSinglton<GameManager>.Instance.SetCanSave(true);
        MonoSinglton<GameManager>.Instance.Save();
    }
    
    /// <summary>
    /// Every guide step shows the bubble through this, and onOpenPack, onShowEquipDetail,
    /// onEnhance, onSuit and onBack hide it through HideHint.
    /// </summary>
    private void ShowHint(string text)
    {
        hintRect.gameObject.SetActive(true);
        hintText.text = text;
    }
    private void HideHint()
    {
        hintRect.gameObject.SetActive(false);
    }
}
