/*
 * Pauses the battle and runs a two-step guide. The first step matches the double-attack guide:
 * half a second after OnView, a copy of UI_Main's double-attack button appears with the Thumb and
 * a hint. Clicking it triggers the double attack and then replaces the level bar's challenge-boss
 * button with a copy, hiding the real one. A challenge click that passes the battle checks starts
 * the boss challenge, closes this view and reports NewBossFailedGuide as finished to GuideManager.
 * Saving is off while the guide runs, and OnDisview switches it back on and saves.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_NewBossFailedGuide : UIBase
{
    public RectTransform Thumb;
    public RectTransform hintRect;
    public Text hintText;
    UI_Main ui_main;
    public Button doubleAtkButton;
    public Button challengeBossButton;
    void Start()
    {
    }

    public override void OnView()
    {
        base.OnView();
        MonoSinglton<GameManager>.Instance.PauseBattle();
        MonoSinglton<GameManager>.Instance.SetCanSave(false);
        MonoSinglton<GuideManager>.Instance.SetInGuide(true);

        ui_main = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
        MonoSinglton<TimerManager>.Instance.ApplyTimer(0.5f, () =>
        {

            doubleAtkButton = UnityEngine.Object.Instantiate(ui_main.DoubleAttackButton, this.transform);
            doubleAtkButton.transform.position = ui_main.DoubleAttackButton.transform.position;
            doubleAtkButton.onClick.RemoveAllListeners();
            doubleAtkButton.onClick.AddListener(OnDoubleAtk);


            Thumb.DOKill();
            Thumb.transform.position = doubleAtkButton.transform.position;
            Thumb.anchoredPosition += new Vector2(0, -20);
            Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1f).SetLoops(-1, LoopType.Yoyo);
            Thumb.gameObject.SetActive(true);
            hintRect.transform.position = Thumb.transform.position;
            hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(50, 185);
            ShowHint("点击双倍伤害按钮可以让你的战斗力短时间加倍，并可进行格挡");
        }, true);
    }

    void OnDoubleAtk()
    {
        doubleAtkButton.gameObject.SetActive(false);
        MonoSinglton<GameManager>.Instance.SyncDoubleAttack();
        MonoSinglton<DailyMissionManager>.Instance.UpdateMissionCounter(DailyMissionType.ClickDoubleAtk);

        //挑战Boss按钮
        challengeBossButton = UnityEngine.Object.Instantiate(ui_main.uiLevelBar.GetBossLevelItem().challengeBossButton, this.transform);
        challengeBossButton.transform.position = ui_main.uiLevelBar.GetBossLevelItem().challengeBossButton.transform.position;
        // The real challenge button is hidden so the guide's copy, at the same position, stands in
        // for it. The copy's listeners added in code are replaced with OnClickChallengeBoss.
        ui_main.uiLevelBar.GetBossLevelItem().challengeBossButton.gameObject.SetActive(false);
        challengeBossButton.onClick.RemoveAllListeners();
        challengeBossButton.onClick.AddListener(OnClickChallengeBoss);
        Thumb.DOKill();
        Thumb.transform.position = challengeBossButton.transform.position;
        // In this step the thumb sits 50 units below the button and the hint 125 below the thumb.
        Thumb.anchoredPosition += new Vector2(0, -50);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1f).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
        hintRect.transform.position = Thumb.transform.position;
        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(0, -125);
        ShowHint("提升实力后可以随时再次挑战强敌");
    }


    void OnClickChallengeBoss()
    {
        // Both checks return without hiding the copy or closing the guide. The button stays up and
        // can be clicked again once the player is alive and a group battle is under way.
        if (MonoSinglton<BattleManager>.Instance.playerCtl.Status.isDead)
        {
            return;
        }

        if (!MonoSinglton<BattleManager>.Instance.isUnderGroupBattle)
        {
            return;
        }

        // The boss challenge is set on GameManager and BattleManager before the button is hidden
        // and the guide closes itself through onFinish.
        MonoSinglton<GameManager>.Instance.SetChallengeBoss();
        MonoSinglton<BattleManager>.Instance.SetImmChallengeBoss();
        challengeBossButton.gameObject.SetActive(false);
        HideHint();
        onFinish();
    }

    void onFinish()
    {
        // Closes this view first and then tells GuideManager that the NewBossFailedGuide condition
        // guide is done. The in-guide flag and saving are restored in OnDisview.
        MonoSinglton<UIMgr>.Instance.CloseUI(Identity, true);
        MonoSinglton<GuideManager>.Instance.FinishConditionGuide(GuideManager.ConditionGuideState.NewBossFailedGuide);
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
    void HideHint()
    {
        hintRect.gameObject.SetActive(false);
    }
}
