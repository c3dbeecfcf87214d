/*
 * Walks the player through one buy-level upgrade: the skill button on the main screen, then the
 * buy-level button in UI_Skills, then the level-up button in UI_Quality. OnView first grants any
 * missing buy material up to the next level's cost. It also hides UI_Main's own skill button while
 * the guide's button stands in for it. Each click handler opens the next panel, moves a
 * guide-owned button over that panel's real one and repoints the bobbing Thumb. After the
 * level-up, ShowChange points at UI_Main's BuySkillButton and closes the guide three seconds
 * later.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_Guide9 : UIBase
{
    public Button skillButton;
    public Button buyLevelButton;
    public Button lvUpButton;
    public Text matText_1;
    public Image fill;
    public Text lvText;
    public Text matText_2;

    UI_Main ui_main;

    UI_Skills ui_skills;
    UI_Quality ui_quality;

    int needMat;

    public RectTransform Thumb;
    public RectTransform hintRect;
    public Text hintText;

    private void Start()
    {
        // Start runs once per component, so this listener is added once even if OnView runs again.
        skillButton.onClick.AddListener(ClickSkill);
    }

    public override void OnView()
    {
        base.OnView();
        MonoSinglton<GameManager>.Instance.SetCanSave(false);

        ui_main = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
        skillButton.transform.position = ui_main.SkillButton.transform.position;
        skillButton.transform.localScale = ui_main.SkillButton.transform.localScale;
        skillButton.gameObject.SetActive(true);

        buyLevelButton.gameObject.SetActive(false);
        lvUpButton.gameObject.SetActive(false);

        int nowBuyMat = MonoSinglton<GameManager>.Instance.GetPlayerData().buyMat;
        // Costs are looked up for buyLevel + 1, the level the guide is about to buy. Example:
        // holding 3 with a cost of 10 grants 7 and shows 10/10, while holding 12 grants nothing
        // and shows 12/10.
        var data = MonoSinglton<GameConfigMgr>.Instance.FindBuyData(MonoSinglton<GameManager>.Instance.GetPlayerData().buyLevel + 1);
        this.needMat = data.NeedMat;
        if (nowBuyMat < needMat)
        {
            MonoSinglton<GameManager>.Instance.GainBuyLevelMat(needMat - nowBuyMat);
            matText_2.text = string.Format("{0}/{1}", needMat, needMat);
        }
        else {
            matText_2.text = string.Format("{0}/{1}", nowBuyMat, needMat);
        }

        Thumb.DOKill();
        Thumb.transform.localScale = new Vector3(1, -1, 1);
        Thumb.transform.position = skillButton.transform.position;
        Thumb.anchoredPosition += new Vector2(0, 120);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1f).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);

        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(150, 125);
        ShowHint("现在您可以升级内力了，请点击");

        // The real skill button is hidden while the guide's own skillButton takes its place, and
        // OnDisview shows it again.
        ui_main.SkillButton.gameObject.SetActive(false);

        MonoSinglton<GuideManager>.Instance.SetInGuide(true);
    }

    public override void OnDisview()
    {
        base.OnDisview();
        MonoSinglton<GuideManager>.Instance.SetInGuide(false);
        ui_main.SkillButton.gameObject.SetActive(true);

        MonoSinglton<GameManager>.Instance.SetCanSave(true);
        MonoSinglton<GameManager>.Instance.Save();
    }

    void ClickSkill()
    {
        ui_skills = MonoSinglton<UIMgr>.Instance.OpenUI<UI_Skills>("UI_Skills");
        this.transform.SetAsLastSibling();

        skillButton.gameObject.SetActive(false);
        lvUpButton.gameObject.SetActive(false);
        Thumb.gameObject.SetActive(false);
        HideHine();

        // After 0.1 seconds, buyLevelButton is laid over ui_skills.buttonBuyLevel. The fill bar
        // and text are set to full, matching the needMat/needMat state that OnView prepared.
        MonoSinglton<TimerManager>.Instance.ApplyTimer(0.1f, () => {
            buyLevelButton.transform.position = ui_skills.buttonBuyLevel.transform.position;
            buyLevelButton.transform.localScale = ui_skills.buttonBuyLevel.transform.localScale;
            buyLevelButton.gameObject.SetActive(true);

            buyLevelButton.onClick.AddListener(ClickBuyLevel);

            fill.fillAmount = 1;
            matText_1.text = string.Format("{0}/{1}", needMat, needMat);

            Thumb.DOKill();
            Thumb.transform.localScale = Vector3.one;
            Thumb.transform.position = buyLevelButton.transform.position;
            Thumb.anchoredPosition += new Vector2(0, -120);
            Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, 10), 1f).SetLoops(-1, LoopType.Yoyo);

            Thumb.gameObject.SetActive(true);
        }, true);
    }

    void ClickBuyLevel()
    {
        // UI_Quality opens first, and then the overlay is moved after it, so the lvUpButton copy
        // draws above the quality panel.
        ui_quality = MonoSinglton<UIMgr>.Instance.OpenUI<UI_Quality>("UI_Quality");
        this.transform.SetAsLastSibling();
        skillButton.gameObject.SetActive(false);
        buyLevelButton.gameObject.SetActive(false);

        lvUpButton.transform.position = ui_quality.buttonBuyLevelUp.transform.position;
        lvUpButton.transform.localScale = ui_quality.buttonBuyLevelUp.transform.localScale;
        lvUpButton.gameObject.SetActive(true);

        lvUpButton.onClick.AddListener(ClickLvUp);

        Thumb.DOKill();
        Thumb.transform.localScale = Vector3.one;
        Thumb.transform.position = lvUpButton.transform.position;
        Thumb.anchoredPosition += new Vector2(0, -80);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, 10), 1f).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);

        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(-80, -125);
        ShowHint("提高内力后可以提升基础武功等级");
    }

    void ClickLvUp()
    {
        // The purchase goes through GameManager, and then both panels opened during the guide are
        // closed before the result is pointed out.
        MonoSinglton<GameManager>.Instance.BuyLevelUp();
        MonoSinglton<UIMgr>.Instance.CloseUI("UI_Skills", false);
        MonoSinglton<UIMgr>.Instance.CloseUI("UI_Quality", false);
        lvUpButton.gameObject.SetActive(false);
        ShowChange();
    }

    void ShowChange() {
        Thumb.DOKill();
        // Thumb is flipped again to point down at BuySkillButton from 80 units above. Unlike the
        // earlier downward-pointing steps, the tween moves up by 10, so it bobs between 80 and 90
        // units above the button.
        Thumb.transform.localScale = new Vector3(1, -1, 1);
        Thumb.transform.position = ui_main.BuySkillButton.transform.position;
        Thumb.anchoredPosition += new Vector2(0, 80);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, 10), 1f).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(0, 125);
        ShowHint("现在你获得武功时的基础等级提高了，实力大大增强");

        // After three seconds the guide closes itself, advances GuideManager past Guide9 and
        // starts the level battle.
        MonoSinglton<TimerManager>.Instance.ApplyTimer(3, () => {
            MonoSinglton<UIMgr>.Instance.CloseUI(this.Identity, true);
            MonoSinglton<GuideManager>.Instance.NextGuide(GuideManager.GuideState.Guide9);

            MonoSinglton<GameManager>.Instance.BeginSceneLevelBattle();
        },true);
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
