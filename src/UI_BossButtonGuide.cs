/*
 * Tutorial overlay that points at the boss challenge button. OnView pauses battle, blocks saving
 * and marks the game as in a guide. After 0.5 s it places a bobbing thumb and hint on the boss
 * level item's challenge button. After 4 s it closes itself and marks the BossButtonGuide
 * condition guide finished. OnDisview undoes the guide flag and save block, then saves.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_BossButtonGuide : UIBase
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
        UI_Main ui_main = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
        // The button position is read when this timer fires, half a second after the view opens,
        // not at OnView time.
        MonoSinglton<TimerManager>.Instance.ApplyTimer(0.5f,
            () =>
            {
                Thumb.DOKill();
                Thumb.transform.position =
                    ui_main.uiLevelBar.GetBossLevelItem().challengeBossButton.transform.position;
                Thumb.anchoredPosition += new Vector2(0, -50);
                Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1f).SetLoops(-1, LoopType.Yoyo);
                Thumb.gameObject.SetActive(true);
                hintRect.transform.position = Thumb.transform.position;
                // The hint sits 125 units below the thumb, closer than the 200 used by the
                // blocking guides.
                hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(0, -125);
                ShowHint("提升实力后可以随时再次挑战强敌");
            }, true);

        MonoSinglton<GuideManager>.Instance.SetInGuide(true);
        MonoSinglton<TimerManager>.Instance.ApplyTimer(4, onFinish, true);
    }
    void onFinish()
    {
        MonoSinglton<UIMgr>.Instance.CloseUI(Identity, true);
        MonoSinglton<GuideManager>.Instance.FinishConditionGuide(GuideManager.ConditionGuideState.BossButtonGuide);
    }

    public override void OnDisview()
    {
        base.OnDisview();
        MonoSinglton<GuideManager>.Instance.SetInGuide(false);
        // Saving is allowed again before Save is called, since OnView turned it off.
        MonoSinglton<GameManager>.Instance.SetCanSave(true);
        MonoSinglton<GameManager>.Instance.Save();
    }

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
