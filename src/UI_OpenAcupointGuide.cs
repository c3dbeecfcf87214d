/*
 * Runs a tutorial overlay that walks the player through the acupoint system one click at a time.
 * OnView pauses battle, blocks saving and copies the main screen's acupoint button onto this
 * overlay. Each later step copies a button from the acupoints panel, wires its click to the next
 * handler, and moves the bobbing Thumb pointer and hint bubble onto it. Some steps wait for a
 * click, and others advance on a TimerManager delay. The panel reference set in onEnterAcu is read
 * by every later step, and OnDisview undoes OnView's flags and then saves.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI_OpenAcupointGuide : UIBase
{
    public RectTransform Thumb;
    public RectTransform hintRect;
    public Text hintText;

    public Button acuButton;
    public Button gainPowerbutton;
    public Button skipButton;
    public Button getButton;
    public Button acupointsButton;
    public Button gainPointButton;
    public Button backButton;
    private UI_Acupoints ui_Acupoints;

    void Start()
    {

    }

    public override void OnView()
    {
        base.OnView();
        // Shifts the overlay 300 units along negative z from where its anchor puts it.
        GetComponent<RectTransform>().anchoredPosition3D += new Vector3(0, 0, -300f);
        MonoSinglton<GameManager>.Instance.PauseBattle();
        MonoSinglton<GameManager>.Instance.SetCanSave(false);
        UI_Main main = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
        // The copy is parented to this overlay and given the original's world position and scale,
        // so it appears exactly where the real button sits.
        acuButton = Instantiate(main.AcupointsButton.gameObject, transform).GetComponent<Button>();
        acuButton.image.rectTransform.position = main.AcupointsButton.transform.position;
        acuButton.image.rectTransform.localScale = main.AcupointsButton.transform.localScale;
        acuButton.onClick.RemoveAllListeners();
        // The copy's click is wired to the next guide step instead of the normal acupoint action.
        acuButton.onClick.AddListener(onEnterAcu);

        // Kills the looping tween from the previous step first; otherwise that tween would keep
        // driving anchoredPosition after the move.
        Thumb.DOKill();
        Thumb.transform.position = acuButton.transform.position;
        // Places the pointer 70 units below the target, then bobs it 10 further down and back each
        // second forever (-1 loops). For example, a target at (200, 100) puts the pointer at (200,
        // 30), swinging to (200, 20).
        Thumb.anchoredPosition += new Vector2(0, -70);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);

        // The hint is placed relative to the pointer's resting position, here 150 left and 150
        // below it.
        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(-150, -150);
        ShowHint("经脉系统已开启");
        MonoSinglton<GuideManager>.Instance.SetInGuide(true);
    }

    private void onEnterAcu()
    {
        acuButton.gameObject.SetActive(false);
        // This reference must be set here, because every later step reads buttons and texts from
        // the opened panel.
        ui_Acupoints = MonoSinglton<UIMgr>.Instance.OpenUI<UI_Acupoints>("UI_Acupoints");
        gainPowerbutton = Instantiate(ui_Acupoints.DoGainPowerButton.gameObject, transform).GetComponent<Button>();
        gainPowerbutton.image.rectTransform.position = ui_Acupoints.DoGainPowerButton.transform.position;
        gainPowerbutton.image.rectTransform.localScale = ui_Acupoints.DoGainPowerButton.transform.localScale;
        gainPowerbutton.onClick.RemoveAllListeners();
        gainPowerbutton.onClick.AddListener(onGainPower);

        Thumb.DOKill();
        Thumb.transform.position = gainPowerbutton.transform.position;
        Thumb.anchoredPosition += new Vector2(0, -70);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);

        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(0, 225);
        ShowHint("通过打坐可以获得真气，用于打通经脉");
        // Moves the overlay to last among its siblings so it draws above earlier siblings after
        // the acupoints panel has opened.
        transform.SetAsLastSibling();
    }

    private void onGainPower()
    {
        // Gaining is started only if it isn't already running, so an existing session is not
        // started again.
        if (!MonoSinglton<GameManager>.Instance.GetAdditionData().inGainAcuPower)
        {
            MonoSinglton<GameManager>.Instance.SyncGainAcuPower();
        }
        Thumb.gameObject.SetActive(false);
        gainPowerbutton.gameObject.SetActive(false);
        HideHint();
        // Waits half a second after the tap before offering the skip button.
        MonoSinglton<TimerManager>.Instance.ApplyTimer(0.5f, onShowSkip);
    }

    private void onShowSkip()
    {
        skipButton = Instantiate(ui_Acupoints.SkipButton.gameObject, transform).GetComponent<Button>();
        skipButton.image.rectTransform.position = ui_Acupoints.SkipButton.transform.position;
        skipButton.image.rectTransform.localScale = ui_Acupoints.SkipButton.transform.localScale;
        skipButton.onClick.RemoveAllListeners();
        skipButton.onClick.AddListener(onSkip);

        Thumb.DOKill();
        Thumb.transform.position = skipButton.transform.position;
        Thumb.anchoredPosition += new Vector2(0, -70);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);

        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(0, 225);
        ShowHint("打坐过程很漫长，让我们来加速一下");
    }

    private void onSkip()
    {
        // Asks GameManager to finish the ongoing gain faster before the collect step is shown.
        MonoSinglton<GameManager>.Instance.FasterGainAcuPower();
        MonoSinglton<UIMgr>.Instance.OpenUI<UI_OpenAcupointGuide>(this.Identity);
        Thumb.gameObject.SetActive(false);
        skipButton.gameObject.SetActive(false);
        HideHint();
        MonoSinglton<TimerManager>.Instance.ApplyTimer(0.5f, onShowGet);
    }

    private void onShowGet()
    {
        // Same clone-and-rewire pattern as the other steps, here for the panel's collect button.
        getButton = Instantiate(ui_Acupoints.GainButton.gameObject, transform).GetComponent<Button>();
        getButton.image.rectTransform.position = ui_Acupoints.GainButton.transform.position;
        getButton.image.rectTransform.localScale = ui_Acupoints.GainButton.transform.localScale;
        getButton.onClick.RemoveAllListeners();
        getButton.onClick.AddListener(onGet);

        Thumb.DOKill();
        Thumb.transform.position = getButton.transform.position;
        Thumb.anchoredPosition += new Vector2(0, -70);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);

        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(80, 225);
        ShowHint("打坐结束时可以获得真气");
    }

    private void onGet()
    {
        // Runs the panel's real collect logic, because the cloned button only calls this handler.
        ui_Acupoints.NormalGain();
        Thumb.gameObject.SetActive(false);
        getButton.gameObject.SetActive(false);
        HideHint();
        // Drops the dim backdrop to alpha 1/255 for the one-second pause. onShowPower sets it back
        // to 64/255.
        GetComponent<Image>().color = new Color(0f, 0f, 0f, 1f / 255f);
        MonoSinglton<TimerManager>.Instance.ApplyTimer(1f, onShowPower);
    }

    private void onShowPower()
    {
        GetComponent<Image>().color = new Color(0f, 0f, 0f, 64f / 255f);
        Thumb.DOKill();
        // Points at the panel's needPowerText rather than at a button, and this step needs no
        // click.
        Thumb.transform.position = ui_Acupoints.needPowerText.transform.position;
        Thumb.anchoredPosition += new Vector2(0, -70);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);

        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(0, 155);
        ShowHint("现在你获得了真气，去尝试打通经脉吧");

        // Moves on by itself after three seconds.
        MonoSinglton<TimerManager>.Instance.ApplyTimer(3f, onSwitchPanel);
    }

    private void onSwitchPanel()
    {
        // Switches the panel to its acupoint view before copying gainPointButton, so the copy
        // takes that button's position in the new view.
        ui_Acupoints.SelectAcuPanel();
        Thumb.gameObject.SetActive(false);
        HideHint();
        gainPointButton = Instantiate(ui_Acupoints.gainPointButton.gameObject, transform).GetComponent<Button>();
        gainPointButton.image.rectTransform.position = ui_Acupoints.gainPointButton.transform.position;
        gainPointButton.image.rectTransform.localScale = ui_Acupoints.gainPointButton.transform.localScale;
        gainPointButton.onClick.RemoveAllListeners();
        gainPointButton.onClick.AddListener(onGainAcu);
        Thumb.DOKill();
        Thumb.transform.position = gainPointButton.transform.position;
        Thumb.anchoredPosition += new Vector2(0, -70);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);

        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(0, 225);
        ShowHint("拥有足够真气时可以点击这里打通经脉");
    }

    private void onGainAcu()
    {
        // Opens an acupoint through the panel itself.
        ui_Acupoints.GainPoint();
        Thumb.gameObject.SetActive(false);
        gainPointButton.gameObject.SetActive(false);
        HideHint();
        // Lightens the backdrop the same way as onGet for the one-second pause before the result
        // is shown.
        GetComponent<Image>().color = new Color(0f, 0f, 0f, 1f / 255f);
        MonoSinglton<TimerManager>.Instance.ApplyTimer(1f, onShowResult);
    }

    private void onShowResult()
    {
        GetComponent<Image>().color = new Color(0f, 0f, 0f, 64f / 255f);
        Thumb.DOKill();
        // Points at the attack text, with the pointer 75 units to its left instead of below it.
        Thumb.transform.position = ui_Acupoints.pointAtkText.transform.position;
        Thumb.anchoredPosition += new Vector2(-75, 0);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);

        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(0, -125);
        ShowHint("恭喜你打通了一个穴位，现在你的攻击力提升了");

        // After three seconds the hint is replaced by the back-button step.
        MonoSinglton<TimerManager>.Instance.ApplyTimer(3f, onShowBack);
    }

    /// <summary>
    /// Shows no hint; only the pointer marks the back button.
    /// </summary>
    private void onShowBack()
    {
        HideHint();
        backButton = Instantiate(ui_Acupoints.BackButton.gameObject, transform).GetComponent<Button>();
        backButton.image.rectTransform.position = ui_Acupoints.BackButton.transform.position;
        backButton.image.rectTransform.localScale = ui_Acupoints.BackButton.transform.localScale;
        backButton.onClick.RemoveAllListeners();
        backButton.onClick.AddListener(onFinish);
        Thumb.DOKill();
        Thumb.transform.position = backButton.transform.position;
        Thumb.anchoredPosition += new Vector2(0, -70);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
    }

    private void onFinish()
    {
        // Closes this overlay first, then the acupoints panel, and then marks this condition guide
        // as finished in GuideManager.
        MonoSinglton<UIMgr>.Instance.CloseUI(this.Identity, true);
        MonoSinglton<UIMgr>.Instance.CloseUI("UI_Acupoints", false);
        MonoSinglton<GuideManager>.Instance.FinishConditionGuide(GuideManager.ConditionGuideState.OpenAcupointGuide);
    }

    /// <summary>
    /// Mirrors OnView by clearing the in-guide flag and allowing saves again. It saves right away,
    /// because saving was blocked while the guide ran.
    /// </summary>
    public override void OnDisview()
    {
        base.OnDisview();
        MonoSinglton<GuideManager>.Instance.SetInGuide(false);
        MonoSinglton<GameManager>.Instance.SetCanSave(true);
        MonoSinglton<GameManager>.Instance.Save();
    }

    /// <summary>
    /// Shared by all steps; the caller positions hintRect before calling it.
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
