/*
 * Runs a scripted tutorial overlay that walks the player from the pack button through making and
 * equipping a first item. OnView pauses battle and blocks saving. Each step clones the real
 * control it wants pressed onto this overlay at the original's position and scale, and rewires the
 * clone's click to the next step. It then moves the shared bobbing pointer and hint box next to
 * the clone. The panel references (`ui_Pack`, `ui_MakeEquipment`, `ui_EquipDetail`) are filled in
 * as the steps run, so the steps only work in this order. OnDisview unblocks saving and saves.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UI_OpenBlueprintGuide : UIBase
{
    /// <summary>
    /// Single pointer graphic shared by every step. Each step calls DOKill, moves it, restarts its
    /// tween and shows it again.
    /// </summary>
    public RectTransform Thumb;

    public RectTransform hintRect;
    public Text hintText;

    public Button packButton;

    public UI_Blueprint blueprint;

    public MakeEquipTemp makeEquipTemp;

    public Button makeButton;

    public Button equipButton;

    public Button backButton;

    /// <summary>
    /// Panels captured while the guide runs; later steps read children and fields from them.
    /// </summary>
    UI_Pack ui_Pack;
    UI_MakeEquipment ui_MakeEquipment;
    UI_EquipDetail ui_EquipDetail;

    private void Start()
    {
        
    }

    public override void OnView()
    {
        base.OnView();
        MonoSinglton<GameManager>.Instance.PauseBattle();
        MonoSinglton<GameManager>.Instance.SetCanSave(false);
        
        
        // Adds -300 to z relative to the current position, so the offset stacks each time OnView
        // runs.
        GetComponent<RectTransform>().anchoredPosition3D += new Vector3(0, 0, -300);

        UI_Main uI_Main = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
        // The clone is parented to this overlay, and its inherited listeners are removed below, so
        // clicking it only advances the guide.
        packButton = (Instantiate(uI_Main.PackButton.gameObject, transform)).GetComponent<Button>();
        packButton.image.rectTransform.position = uI_Main.PackButton.transform.position;
        packButton.image.rectTransform.localScale = uI_Main.PackButton.transform.localScale;

        packButton.onClick.RemoveAllListeners();
        packButton.onClick.AddListener(onOpenPack);

        Thumb.DOKill();
        Thumb.transform.position = packButton.transform.position;
        // The pointer starts 70 units below the target. The yoyo loop then moves it 10 more down
        // and back each second, without end. For example, a target at y=200 gives a pointer that
        // bobs between 130 and 120.
        Thumb.anchoredPosition += new Vector2(0,-70);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1.0f).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);

        // Offset from the pointer's anchored position as read right after the tween is created.
        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(150, -150);
        ShowHint("装备系统已开启");

        MonoSinglton<GuideManager>.Instance.SetInGuide(true);
    }


    void onOpenPack()
    {
        // Kept for onSelBlueprint, which reads its blueprint list, and onMakeEquip, which reads
        // its item list.
        ui_Pack = MonoSinglton<UIMgr>.Instance.OpenUI<UI_Pack>("UI_Pack");
        packButton.gameObject.SetActive(false);
        Thumb.gameObject.SetActive(false);
        HideHint();

        // Later siblings draw on top in Unity UI, so this keeps the overlay above the panel just
        // opened.
        transform.SetAsLastSibling();

        MonoSinglton<TimerManager>.Instance.ApplyTimer(0.5f, new Action(()=>onSelBlueprint()), true);
    }

    void onSelBlueprint()
    {
        // Needs at least one child in BlueprintGroup, otherwise GetChild(0) throws.
        UI_Blueprint template = ui_Pack.BlueprintGroup.transform.GetChild(0).GetComponent<UI_Blueprint>();
        
        blueprint = (Instantiate(template.gameObject, transform)).GetComponent<UI_Blueprint>();
        blueprint.transform.position = template.transform.position;
        blueprint.transform.localScale= template.transform.localScale;
        // sizeDelta is copied too, so the clone matches the template's rect and not just its
        // scale.
        blueprint.GetComponent<RectTransform>().sizeDelta = template.GetComponent<RectTransform>().sizeDelta;
        
        blueprint.button.onClick.RemoveAllListeners();
        blueprint.button.onClick.AddListener(onOpenMakeEquipment);


        Thumb.DOKill();
        Thumb.transform.position = blueprint.transform.position;
        Thumb.anchoredPosition += new Vector2(0,-70);

        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1.0f).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
        

        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(125, -125);
        ShowHint("恭喜你获得一份珍贵的凡兵图录，现在点击图录来打造你的专属武器吧");

    }

    void onOpenMakeEquipment()
    {
        // Runs the blueprint's own click behavior through the clone, then hides the clone.
        blueprint.onClick();
        blueprint.gameObject.SetActive(false);
        HideHint();

        Thumb.gameObject.SetActive(false);

        transform.SetAsLastSibling();

        ui_MakeEquipment = MonoSinglton<UIMgr>.Instance.FindUI<UI_MakeEquipment>("UI_MakeEquipment");
        // The clone is taken from Content's first child only after this selection and a 0.5 s
        // timer.
        ui_MakeEquipment.SelectMakeItem(1);

        MonoSinglton<TimerManager>.Instance.ApplyTimer(0.5f, new Action(()=>
        {
            MakeEquipTemp template = ui_MakeEquipment.Content.transform.GetChild(0).GetComponent<MakeEquipTemp>();
        
            makeEquipTemp = (Instantiate(template.gameObject, transform)).GetComponent<MakeEquipTemp>();
            makeEquipTemp.transform.position = template.transform.position;
            makeEquipTemp.transform.localScale= template.transform.localScale;
            makeEquipTemp.GetComponent<RectTransform>().sizeDelta = template.GetComponent<RectTransform>().sizeDelta;
        
            makeEquipTemp.selButton.onClick.RemoveAllListeners();
            makeEquipTemp.selButton.onClick.AddListener(onSelEq);

            Thumb.DOKill();
            Thumb.transform.position = makeEquipTemp.transform.position;
            Thumb.anchoredPosition += new Vector2(0,-70);

            Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1.0f).SetLoops(-1, LoopType.Yoyo);
            Thumb.gameObject.SetActive(true);

            hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(75, -125);
            ShowHint("图纸可以打造四种不同的装备，点击可以切换打造的装备");
            
        }),true);
    }

    void onSelEq()
    {
        // Applies the index stored on the cloned entry.
        ui_MakeEquipment.SelectMakeItem(makeEquipTemp.index);
        makeEquipTemp.gameObject.SetActive(false);
        HideHint();

        Thumb.gameObject.SetActive(false);

        Thumb.DOKill();
        // Mirrors the pointer vertically. From here on it is placed above its targets (+125, +150,
        // +70) instead of below.
        Thumb.transform.localScale = new Vector3(1,-1,1);
        Thumb.transform.position = ui_MakeEquipment.propertityTexts[0].transform.position;
        Thumb.anchoredPosition += new Vector2(30,125);

        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1.0f).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);

        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(0, 125);
        ShowHint("这里是对应装备属性的预览，在打造之前要注意看清楚装备对应加成的功法");

        // Moves on to the make step after 3 seconds without any click.
        MonoSinglton<TimerManager>.Instance.ApplyTimer(3.0f,new Action(()=>onShowPro()),true);
    }

    void onShowPro()
    {
        // Grants exactly the amount the current selection's quality setup lists as needed, then
        // refreshes the shown material count.
        int gainNum = ui_MakeEquipment.makeEquips[ui_MakeEquipment.curSelIndex].qualitySetup.gainNeedMat;
        MonoSinglton<GameManager>.Instance.GainEquipMat(gainNum, "");
        ui_MakeEquipment.RefreshMatText();

        HideHint();
        Thumb.gameObject.SetActive(false);

        Button btn = ui_MakeEquipment.makeButton;
        makeButton = Instantiate(btn.gameObject, transform).GetComponent<Button>();
        makeButton.transform.position = btn.transform.position;
        makeButton.transform.localScale = btn.transform.localScale;
        makeButton.GetComponent<RectTransform>().sizeDelta = btn.GetComponent<RectTransform>().sizeDelta;

        makeButton.onClick.RemoveAllListeners();
        makeButton.onClick.AddListener(onMakeEquip);

        Thumb.DOKill();
        Thumb.transform.localScale = new Vector3(1,-1,1);
        Thumb.transform.position = makeButton.transform.position;
        Thumb.anchoredPosition += new Vector2(0,150);

        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1.0f).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);

        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(0, 125);
        ShowHint("这里是打造需要的材料，点击打造按钮即可打造对应装备");
    }

    void onMakeEquip()
    {
        ui_MakeEquipment.MakeItem();

        makeButton.gameObject.SetActive(false);
        HideHint();

        Thumb.gameObject.SetActive(false);

        // Opens the detail view for the first item in PackGroup.
        EquipItem equipItem= ui_Pack.PackGroup.transform.GetChild(0).GetComponent<EquipItem>();
        equipItem.showDetail();

        transform.SetAsLastSibling();

        ui_EquipDetail = MonoSinglton<UIMgr>.Instance.FindUI<UI_EquipDetail>("UI_EquipDetail");
        Button btn = ui_EquipDetail.btnSuit;
        equipButton = Instantiate(btn.gameObject, transform).GetComponent<Button>();
        equipButton.transform.position = btn.transform.position;
        equipButton.transform.localScale = btn.transform.localScale;
        equipButton.GetComponent<RectTransform>().sizeDelta = btn.GetComponent<RectTransform>().sizeDelta;

        // RemoveAllListeners only clears listeners added at runtime, so the inspector-assigned
        // listener at index 0 is switched off separately.
        equipButton.onClick.SetPersistentListenerState(0, UnityEventCallState.Off);
        equipButton.onClick.RemoveAllListeners();
        equipButton.onClick.AddListener(onFinish);

        Thumb.DOKill();
        Thumb.transform.localScale = new Vector3(1,-1,1);
        Thumb.transform.position = equipButton.transform.position;
        Thumb.anchoredPosition += new Vector2(0,70);

        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1.0f).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);

        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(30, 125);
        ShowHint("恭喜成功打造装备，点击装备按钮即可使用");
    }

    void onFinish()
    {
        // Performs the real equip, closes this overlay and the pack, marks the condition guide
        // finished and clears the ShowEQGuide flag.
        ui_EquipDetail.Suit();

        MonoSinglton<UIMgr>.Instance.CloseUI(Identity, true);
        MonoSinglton<UIMgr>.Instance.CloseUI("UI_Pack", false);
        MonoSinglton<GuideManager>.Instance.FinishConditionGuide(GuideManager.ConditionGuideState.OpenBlueprintGuide);
        MonoSinglton<GameManager>.Instance.ShowEQGuide = false;
    }

    /// <summary>
    /// Counterpart to OnView: leaves guide mode, re-enables saving and forces a save.
    /// </summary>
    public override void OnDisview()
    {
        base.OnDisview();

        MonoSinglton<GuideManager>.Instance.SetInGuide(false);
        MonoSinglton<GameManager>.Instance.SetCanSave(true);
        MonoSinglton<GameManager>.Instance.Save();
    }



    void ShowHint(string text)
    {
        hintRect.gameObject.SetActive(true);
        hintText.text = text;
    }

    void HideHint()
    {
        hintRect.gameObject.SetActive(false);
    }
}
