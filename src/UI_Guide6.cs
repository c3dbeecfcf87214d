/*
 * Walks the player through upgrading a skill across three screens. OnView overlays a copy of
 * UI_Main's skill button, hides the real one and makes sure group A skill 0 has enough material.
 * Each click opens the next screen and moves a pointer and hint onto the next overlay: ClickSkill
 * opens UI_Skills, ClickSkillDetail opens UI_SkillDetail, and ClickLvUp levels the skill before
 * ShowChange points at the attack bar. A cloned back button then leads through onBack1 to
 * OnFinish, which closes both screens and this panel, advances the guide and starts a battle.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;
 
public class UI_Guide6 : UIBase
{
    public Button skillButton;
    public UI_OpSkill opSkill;
    public Button lvUpButton;
    public Text matText;
    /// <summary>
    /// Set in ClickSkill and used again in onBack1 to find the skills screen's back button.
    /// </summary>
    UI_Skills ui_skills;
    UI_SkillDetail ui_skillDetail;
    public RectTransform Thumb;
    UI_Main ui_main;
    public RectTransform hintRect;
    public Text hintText;
    public Button backButton;
    // Start is called before the first frame update
    void Start()
    {        
    }
 
    void Update()
    {
    }
 
    public override void OnView()
    {
        base.OnView();
 
        MonoSinglton<GuideManager>.Instance.SetInGuide(true);
        MonoSinglton<GameManager>.Instance.SetCanSave(false);
        ui_main = MonoSinglton<UIMgr>.Instance.OpenUI<UI_Main>("UI_Main");
 
        skillButton.transform.position = ui_main.SkillButton.transform.position;
        skillButton.transform.localScale = ui_main.SkillButton.transform.localScale;
        skillButton.gameObject.SetActive(true);
        opSkill.gameObject.SetActive(false);
        lvUpButton.gameObject.SetActive(false);
 
        skillButton.onClick.AddListener(ClickSkill);
 
        SkillGroup sg = MonoSinglton<GameManager>.Instance.GetSkillGroup(SkillGroupData.GroupType.A);
        // Tops up material to exactly the amount the next upgrade needs. For example, 3 of 5 gains
        // 2 and shows 5/5, while 7 of 5 gains nothing and shows 7/5.
        int cur = sg.GetCurMat(0);
        int needmat = sg.GetNextNeedMat(0);
        if (cur < needmat)
        {
            sg.GainMat(0, needmat - cur);
            matText.text = string.Format("{0}/{1}", needmat, needmat);
        }
        else
        {
            matText.text = string.Format("{0}/{1}", cur, needmat);
        }
 
        //手指
        Thumb.DOKill();
        // A y scale of -1 flips the pointer vertically so it points down from 120 above the
        // button; the bob moves it 10 toward the button and back.
        Thumb.transform.localScale = new Vector3(1,-1,1);
        Thumb.transform.position = skillButton.transform.position;
        Thumb.anchoredPosition += new Vector2(0, 120);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
 
        // The hint is placed relative to the pointer's anchored position, so it must be set after
        // the pointer is moved.
        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(150, 125);
        ShowHint("你的武功可以进阶了，快去试试吧");
 
        // The real skill button is hidden so only the overlay can be clicked; OnDisview shows it
        // again.
        ui_main.SkillButton.gameObject.SetActive(false);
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
        // Moves this panel to the end of its sibling list so it draws above the newly opened
        // UI_Skills.
        transform.SetAsLastSibling();
        skillButton.gameObject.SetActive(false);
        lvUpButton.gameObject.SetActive(false);
        Thumb.gameObject.SetActive(false);
        // The overlay setup waits 0.5 seconds, and the pointer stays hidden until then.
        MonoSinglton<TimerManager>.Instance.ApplyTimer(0.5f, () =>
        {
            opSkill.SetGroupInfo(SkillGroupData.GroupType.A, 0);
            // The opSkill copy is placed over the first A skill entry of UI_Skills, and its button
            // is wired to ClickSkillDetail.
            opSkill.transform.position = ui_skills.AopSkill[0].transform.position;
            opSkill.transform.localScale = ui_skills.AopSkill[0].transform.localScale;
            opSkill.gameObject.SetActive(true);
            opSkill.skillButton.onClick.AddListener(ClickSkillDetail);
 
            //手指
            Thumb.DOKill();
            Thumb.transform.localScale = Vector3.one;
            Thumb.transform.position = opSkill.transform.position;
            Thumb.anchoredPosition += new Vector2(0, -120);
            Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, 10), 1).SetLoops(-1, LoopType.Yoyo);
            Thumb.gameObject.SetActive(true);
 
            hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(150, -120);
            ShowHint("点击武功进入升级界面");
        }, true);
    }
 
    void ClickSkillDetail()
    {
        ui_skillDetail = MonoSinglton<UIMgr>.Instance.OpenUI<UI_SkillDetail>("UI_SkillDetail");
        transform.SetAsLastSibling();
        skillButton.gameObject.SetActive(false);
        opSkill.gameObject.SetActive(false);
        // The level-up overlay takes its position from the detail screen's own level-up button.
        lvUpButton.transform.position = ui_skillDetail.levelUpButton.transform.position;
        lvUpButton.gameObject.SetActive(true);
        lvUpButton.onClick.AddListener(ClickLvUp);
 
        //手指
        Thumb.DOKill();
        Thumb.transform.localScale = Vector3.one;
        Thumb.transform.position = lvUpButton.transform.position;
        Thumb.anchoredPosition += new Vector2(0, -80);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, 10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
 
        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(-50, 300);
        ShowHint("武功进阶可以提升攻击力，有时还会改变攻击动作");
    }
 
    void ClickLvUp()
    {
        MonoSinglton<GameManager>.Instance.GetSkillGroup(SkillGroupData.GroupType.A).SkillLevelUp(0);
        // Reopens the detail screen and sets its info again for group A skill 0 so the upgraded
        // values are shown.
        var detaiui = MonoSinglton<UIMgr>.Instance.OpenUI<UI_SkillDetail>("UI_SkillDetail");
        detaiui.SetSkillInfo(SkillGroupData.GroupType.A, 0);
        lvUpButton.gameObject.SetActive(false);
        ShowChange();
    }
 
    void ShowChange()
    {
        //手指
        Thumb.DOKill();
        Thumb.transform.localScale = new Vector3(1, -1, 1);
        Thumb.transform.position = ui_skillDetail.atkBarRect.transform.position;
        Thumb.anchoredPosition += new Vector2(-100, 120);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, 10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
 
        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(80, 150);
        ShowHint("武功进阶后攻击力和血量都会增加");
 
        // After 3 seconds, the detail screen's back button is cloned into this panel, the hint is
        // hidden, and the clone is rewired to onBack1.
        MonoSinglton<TimerManager>.Instance.ApplyTimer(3, () =>
        {
            backButton = Instantiate(ui_skillDetail.backButton, transform);
            //手指
            Thumb.DOKill();
            Thumb.transform.localScale = Vector3.one;
            Thumb.transform.position = backButton.transform.position;
            Thumb.anchoredPosition += new Vector2(0, -80);
            Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, 10), 1).SetLoops(-1, LoopType.Yoyo);
            Thumb.gameObject.SetActive(true);
 
            HideHine();
            backButton.onClick.RemoveAllListeners();
            backButton.onClick.AddListener(delegate()
            {
                onBack1();
            });
        }, true);
    }
 
    void onBack1()
    {
        // Closes the detail screen, reopens UI_Skills and moves the same back-button clone onto
        // that screen's back button, now wired to OnFinish.
        MonoSinglton<UIMgr>.Instance.CloseUI("UI_SkillDetail", false);
        MonoSinglton<UIMgr>.Instance.OpenUI<UI_Skills>("UI_Skills");
        backButton.transform.position = ui_skills.backButton.transform.position;
        //手指
        Thumb.DOKill();
        Thumb.transform.localScale = Vector3.one;
        Thumb.transform.position = backButton.transform.position;
        Thumb.anchoredPosition += new Vector2(0, -80);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, 10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
 
        backButton.onClick.RemoveAllListeners();
        backButton.onClick.AddListener(delegate()
        {
            OnFinish();
        });
    }
 
    void OnFinish()
    {
        MonoSinglton<UIMgr>.Instance.CloseUI("UI_Skills", false);
        MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
        MonoSinglton<GuideManager>.Instance.NextGuide(GuideManager.GuideState.Guide6);
        MonoSinglton<GameManager>.Instance.BeginSceneLevelBattle();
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
