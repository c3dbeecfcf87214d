/*
 * Shows a timed notice about a newly unlocked equipment slot. Half a second after Start, it copies
 * equipment slot 4 from UI_Main into this view, bobs a thumb below it and shows a hint beside it.
 * Three seconds later it closes itself, advances past Guide10 and starts the level battle. OnView
 * blocks saving and marks a guide as active; OnDisview reverses both and saves.
 */
using UnityEngine;
using DG.Tweening;

public class UI_Guide10 : UIBase
{
    UI_Main ui_main;
    public RectTransform slot;
    public RectTransform Thumb;

    public RectTransform hintRect;
    public UnityEngine.UI.Text hintText;
    void ShowHint(string text)
    {
        hintRect.gameObject.SetActive(true);
        hintText.text = text;
    }
    void HideHine()
    {
        hintRect.gameObject.SetActive(false);
    }

    void Start()
    {
        Thumb.gameObject.SetActive(false);
        MonoSinglton<TimerManager>.Instance.ApplyTimer(0.5f, () =>
        {
            ui_main = MonoSinglton<UIMgr>.Instance.OpenUI<UI_Main>("UI_Main");
            // The copy is parented to this view, so it takes slot 4's world position, scale and
            // size to line up over the real slot.
            slot = GameObject.Instantiate(ui_main.ui_Equipement.equipSlots[4].gameObject, this.transform).GetComponent<RectTransform>();
            slot.transform.position = ui_main.ui_Equipement.equipSlots[4].transform.position;
            slot.transform.localScale = ui_main.ui_Equipement.equipSlots[4].transform.localScale;
            slot.sizeDelta = ui_main.ui_Equipement.equipSlots[4].sizeDelta;

            Thumb.transform.DOKill();
            Thumb.transform.position = slot.transform.position;
            // The thumb sits 80 units below the slot and bobs 10 units up and back each second;
            // the hint is then anchored (-150, -125) from the thumb.
            Thumb.anchoredPosition += new Vector2(0, -80);
            Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, 10), 1.0f).SetLoops(-1, LoopType.Yoyo);
            Thumb.gameObject.SetActive(true);

            hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(-150, -125);
            ShowHint("你又解锁了一个新的装备格子，如果让格子空着会被敌人攻击，记得要装备武功");
        }, true);

        // Both timers start together, so this one fires 3 seconds after the first has shown the
        // hint.
        MonoSinglton<TimerManager>.Instance.ApplyTimer(3.5f, () =>
        {
            onFinish();
        }, true);
    }

    void onFinish()
    {
        MonoSinglton<UIMgr>.Instance.CloseUI(this.Identity, true);
        MonoSinglton<GuideManager>.Instance.NextGuide(GuideManager.GuideState.Guide10);
        MonoSinglton<GameManager>.Instance.BeginSceneLevelBattle();
    }

    public override void OnView()
    {
        base.OnView();
        MonoSinglton<GuideManager>.Instance.SetInGuide(true);
        MonoSinglton<GameManager>.Instance.SetCanSave(false);
    }

    public override void OnDisview()
    {
        base.OnDisview();
        MonoSinglton<GuideManager>.Instance.SetInGuide(false);
        MonoSinglton<GameManager>.Instance.SetCanSave(true);
        MonoSinglton<GameManager>.Instance.Save();
    }

}
