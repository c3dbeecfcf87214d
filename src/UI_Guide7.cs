/*
 * Shows a timed tutorial step that needs no click and highlights equipment slot 3. Start hides the
 * pointer and schedules two timers. After 0.5 seconds, a copy of UI_Main's slot 3 is placed over
 * the real one with a pointer and hint. After 3.5 seconds, onFinish closes the panel, advances the
 * guide and starts a battle.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
 
public class UI_Guide7 : UIBase
{
    UI_Main ui_main;
    public RectTransform slot;
    public RectTransform Thumb;
    public RectTransform hintRect;
    public Text hintText;
 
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
        // Both delays count from Start, so the highlight shows for about 3 seconds before onFinish
        // runs.
        Thumb.gameObject.SetActive(false);
        MonoSinglton<TimerManager>.Instance.ApplyTimer(0.5f, () =>
        {
            ui_main = MonoSinglton<UIMgr>.Instance.OpenUI<UI_Main>("UI_Main");
            // The serialized slot reference is replaced by a clone of slot 3, made a child of this
            // panel and then matched in position, scale and size.
            slot = Instantiate(ui_main.ui_Equipement.equipSlots[3].gameObject, transform).GetComponent<RectTransform>();
            slot.transform.position = ui_main.ui_Equipement.equipSlots[3].transform.position;
            slot.transform.localScale = ui_main.ui_Equipement.equipSlots[3].transform.localScale;
            slot.sizeDelta = ui_main.ui_Equipement.equipSlots[3].sizeDelta;
 
            //手指
            Thumb.DOKill();
            Thumb.transform.position = slot.transform.position;
            // The pointer rests 80 below the slot and bobs 10 up and back.
            Thumb.anchoredPosition += new Vector2(0, -80);
            Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, 10), 1).SetLoops(-1, LoopType.Yoyo);
            Thumb.gameObject.SetActive(true);
 
            hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(-50, -125);
            ShowHint("你又解锁了一个新的装备格子，如果让格子空着会被敌人攻击，记得要装备武功");
        }, true);
 
        MonoSinglton<TimerManager>.Instance.ApplyTimer(3.5f, () =>
        {
            onFinish();
        }, true);
    }
 
    void onFinish()
    {
        MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
        MonoSinglton<GuideManager>.Instance.NextGuide(GuideManager.GuideState.Guide7);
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
