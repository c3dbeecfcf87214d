/*
 * Pauses the battle and switches off saving. Half a second later it lays a copy of UI_Main's
 * double-attack button over the original, with the Thumb and a hint pointing at it. Clicking the
 * copy hides it, triggers the double attack through GameManager, counts a ClickDoubleAtk daily
 * mission and closes this view. OnDisview then switches saving back on and saves.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_IncaseDoubleAtkGuide : UIBase
{
    public RectTransform Thumb;
    public RectTransform hintRect;
    public Text hintText;
    UI_Main ui_main;
    public Button doubleAtkButton;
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

            // RemoveAllListeners drops any listeners added in code before OnDoubleAtk is attached.
            // The thumb sits 20 units below the button and bobs a further 10 down.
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
            // hintRect is first moved onto the thumb, and then its anchored position is set 50
            // right of and 185 above the thumb's.
            hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(50, 185);
            ShowHint("点击双倍伤害按钮可以让你的战斗力短时间加倍，并可进行格挡");
        }, true);
    }

    public override void OnDisview()
    {
        base.OnDisview();
        MonoSinglton<GuideManager>.Instance.SetInGuide(false);
        MonoSinglton<GameManager>.Instance.SetCanSave(true);
        MonoSinglton<GameManager>.Instance.Save();
    }


    void OnDoubleAtk()
    {
        doubleAtkButton.gameObject.SetActive(false);
        MonoSinglton<GameManager>.Instance.SyncDoubleAttack();
        MonoSinglton<DailyMissionManager>.Instance.UpdateMissionCounter(DailyMissionType.ClickDoubleAtk);
        MonoSinglton<UIMgr>.Instance.CloseUI(Identity, false);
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
