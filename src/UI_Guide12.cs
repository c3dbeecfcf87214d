/*
 * Teaches the double attack button. OnView pauses the battle, blocks saving and, after half a
 * second, puts a copy of UI_Main's double attack button into this view along with a bobbing thumb
 * and a hint. Pressing the copy runs onFinish, which applies the double attack and counts the
 * click for the daily mission. It then closes the view, advances past Guide12 and resumes the
 * level battle. OnDisview re-enables saving and saves.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 新手引导12，双倍伤害引导
/// </summary>
public class UI_Guide12 : UIBase
{
    public RectTransform Thumb;
    public RectTransform hintRect;
    public UnityEngine.UI.Text hintText;
    public UnityEngine.UI.Button doubleAtkButton;
    void Start()
    {
    }

    public override void OnView()
    {
        base.OnView();
        MonoSinglton<GameManager>.Instance.PauseBattle();
        MonoSinglton<GameManager>.Instance.SetCanSave(false);
        UI_Main ui_main = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
        ui_main = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");

        MonoSinglton<TimerManager>.Instance.ApplyTimer(0.5f, () =>
        {
            // The copy is parented to this view and moved to the real button's world position; its
            // click is wired to onFinish.
            this.doubleAtkButton = GameObject.Instantiate<UnityEngine.UI.Button>(ui_main.DoubleAttackButton, this.transform);
            this.doubleAtkButton.transform.position = ui_main.DoubleAttackButton.transform.position;
            this.doubleAtkButton.onClick.RemoveAllListeners();
            this.doubleAtkButton.onClick.AddListener(onFinish);


            Thumb.transform.DOKill();
            Thumb.transform.position = this.doubleAtkButton.transform.position;
            // The thumb starts 20 units below the button and bobs a further 10 units downward each
            // second; the hint is then anchored (50, 185) from the thumb.
            Thumb.anchoredPosition += new Vector2(0, -20);
            Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1.0f).SetLoops(-1, LoopType.Yoyo);
            Thumb.gameObject.SetActive(true);

            hintRect.transform.position = Thumb.transform.position;
            hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(50, 185);
            ShowHint("点击双倍伤害按钮可以让你的战斗力短时间加倍");

        }, true);

    }

    void onFinish()
    {
        // Order here: apply the double attack and count the mission before closing the view and
        // advancing the guide.
        MonoSinglton<GameManager>.Instance.SyncDoubleAttack();
        MonoSinglton<DailyMissionManager>.Instance.UpdateMissionCounter(DailyMissionType.ClickDoubleAtk);
        MonoSinglton<UIMgr>.Instance.CloseUI(this.Identity, true);
        MonoSinglton<GuideManager>.Instance.NextGuide(GuideManager.GuideState.Guide12);
        MonoSinglton<GameManager>.Instance.BeginSceneLevelBattle();
    }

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
    void HideHine()
    {
        hintRect.gameObject.SetActive(false);
    }

}
