/*
 * Shows a single timed hint that points at UI_Main's trash can, with battle paused and saving off.
 * After 3.5 seconds it closes itself and marks TrashCanGuide finished. OnDisview then re-enables
 * saving and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class UI_TrashCanGuide : UIBase
{
    public RectTransform Thumb;
    public RectTransform hintRect;
    public Text hintText;
    void Start()
    {

    }

    public override void OnView()
    {
        base.OnView();

        MonoSinglton<GameManager>.Instance.PauseBattle();
        MonoSinglton<GameManager>.Instance.SetCanSave(false);
        var mainui = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");

        // Kills any running Thumb tween, moves the Thumb onto the trash can 50 units lower, then
        // bobs it 10 units further down each second.
        Thumb.DOKill(false);
        Thumb.transform.position = mainui.TrashCan.transform.position;
        Thumb.anchoredPosition += new Vector2(0,-50);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
        ShowHint("当武功格子满的时候可以将一些暂时不用的武功扔到垃圾桶中");
        MonoSinglton<GuideManager>.Instance.SetInGuide(true);

        // No tap is needed: the guide ends on this timer.
        MonoSinglton<TimerManager>.Instance.ApplyTimer(3.5f, onFinish);
    }

    void onFinish()
    {
        MonoSinglton<UIMgr>.Instance.CloseUI(Identity, true);
        MonoSinglton<GuideManager>.Instance.FinishConditionGuide(GuideManager.ConditionGuideState.TrashCanGuide);
    }

    public override void OnDisview()
    {
        base.OnDisview();
        // Reverses OnView's guide flag and save lock, then saves.
        MonoSinglton<GuideManager>.Instance.SetInGuide(false);
        MonoSinglton<GameManager>.Instance.SetCanSave(true);
        MonoSinglton<GameManager>.Instance.Save();
    }
    void ShowHint(string text)
    {
        hintRect.gameObject.SetActive(true);
        hintText.text = text;
    }
    void HideHine()
    {
        hintRect.gameObject.SetActive(false);
    }
}
