/*
 * Runs a scripted tutorial overlay for challenge mode, reusing the clone, pointer and hint
 * pattern. The guide clones the main challenge button, then the level button in the challenge
 * panel, then the first shortage skill with dragging off. Each cloned click runs the next step,
 * with 0.5 s timers after panels are opened. The last step demonstrates a drag: it leaves only
 * slot and skill index 0 tagged and draggable, and loops the pointer between the two slots.
 * onFinish restores every tag and drag flag, closes the overlay and marks the guide finished.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_OpenChallengeGuide : UIBase
{
    public RectTransform Thumb;

    public RectTransform hintRect;
    
    public Button challengeButton;
    public Text hintText;
    UI_Main ui_main;
    UI_ChallengeManager ui_ChallengeManager;
    





    // Start is called before the first frame update
    void Start()
    {
       
    }

    public override void OnView()
    {
        base.OnView();
        MonoSinglton<GameManager>.Instance.PauseBattle();
        MonoSinglton<GameManager>.Instance.SetCanSave(false);
        
        ui_main = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
        challengeButton =(Instantiate(ui_main.ChallengeButton.gameObject, transform)).GetComponent<Button>();
        
        challengeButton.image.rectTransform.position = ui_main.ChallengeButton.transform.position;
        challengeButton.image.rectTransform.localScale = ui_main.ChallengeButton.transform.localScale;
        
        challengeButton.onClick.RemoveAllListeners();
        challengeButton.onClick.AddListener(onOpenChallenge);

        Thumb.DOKill();
        Thumb.transform.position = ui_main.ChallengeButton.transform.position;
        Thumb.anchoredPosition += new Vector2(0,-70);

        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1.0f).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);

        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(150,-150);
        ShowHint("挑战模式已开启");

        MonoSinglton<GuideManager>.Instance.SetInGuide(true);
    }



    /// <summary>
    /// Clone of the challenge panel's level button, kept so onLvSel can hide it.
    /// </summary>
    Button lvButton;
    void onOpenChallenge()
    {
        ui_ChallengeManager= MonoSinglton<UIMgr>.Instance.OpenUI<UI_ChallengeManager>("UI_ChallengeManager");
        transform.SetAsLastSibling();
        
        HideHint();
        Thumb.gameObject.SetActive(false);
        challengeButton.gameObject.SetActive(false);
        

        MonoSinglton<TimerManager>.Instance.ApplyTimer(0.5f, new System.Action(()=> onShowLvSel()),true);
    }

    void onShowLvSel()
    {
        // Read 0.5 s after OnOpenUI returns the challenge panel.
        lvButton =(Instantiate(ui_ChallengeManager.ui_ChallengeSwap.challengeButton.gameObject, transform)).GetComponent<Button>();
        
        lvButton.image.rectTransform.position = ui_ChallengeManager.ui_ChallengeSwap.challengeButton.transform.position;
        lvButton.image.rectTransform.localScale = ui_ChallengeManager.ui_ChallengeSwap.challengeButton.transform.localScale;
        
        lvButton.onClick.RemoveAllListeners();
        lvButton.onClick.AddListener(onLvSel);

        Thumb.DOKill();
        Thumb.transform.position = lvButton.transform.position;
        Thumb.anchoredPosition += new Vector2(0,-70);

        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1.0f).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);

        // The hint sits above and left of the pointer here, unlike the first step's (150,-150).
        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(-100, 225);
        ShowHint("现在让我们来进入挑战的第一关");

    }

    UI_ChallengeMode ui_ChallengeMode;
    void onLvSel()
    {
        ui_ChallengeManager.BindChallenge();
        ui_ChallengeMode = MonoSinglton<UIMgr>.Instance.FindUI<UI_ChallengeMode>("UI_ChallengeMode");
        transform.SetAsLastSibling();

        HideHint();
        Thumb.gameObject.SetActive(false);

        lvButton.gameObject.SetActive(false);

        MonoSinglton<TimerManager>.Instance.ApplyTimer(0.5f, new System.Action(()=>onShowSkillDetail()),true);
    }

    UI_Skill showSkill;
    void onShowSkillDetail()
    {
        // shortageSkills is keyed by slot index, as the ContainsKey checks show. Key 0 must be
        // present.
        UI_Skill template = ui_ChallengeMode.ui_Shortage.shortageSkills[0];
        showSkill=Instantiate(template.gameObject, transform).GetComponent<UI_Skill>();
        
        showSkill.rectTrans.position = template.rectTrans.position;
        showSkill.rectTrans.localScale = template.rectTrans.localScale;
        

        showSkill.SetCanDrag(false);
        // Dragging is off on the clone, so clicking it is the only way forward.
        showSkill.onPointClickCB = () => onShowDragSkill();

        Thumb.DOKill();
        Thumb.transform.position = showSkill.transform.position;
        Thumb.anchoredPosition += new Vector2(0,-70);

        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1.0f).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);

        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(150, 250);
        ShowHint("点击武功可以查看详细信息");
    }

    void onShowDragSkill()
    {
        // Turns off this overlay's own Image component for the rest of the guide.
        GetComponent<Image>().enabled = false;

        showSkill.gameObject.SetActive(false);
        HideHint();

        Thumb.gameObject.SetActive(false);
        // Starts at 1, so index 0 keeps its tag and drag. For example, with four slots, slots 1–3
        // and any skills in them become untagged and undraggable.
        for(int i = 1; i < ui_ChallengeMode.ui_Shortage.shortageSlots.Count; i++)
        {
            if(ui_ChallengeMode.ui_Shortage.shortageSkills.ContainsKey(i))
            {
                ui_ChallengeMode.ui_Shortage.shortageSkills[i].SetCanDrag(false);
                ui_ChallengeMode.ui_Shortage.shortageSkills[i].tag = "Untagged";
            }
            ui_ChallengeMode.ui_Shortage.shortageSlots[i].tag = "Untagged";
        }

        for(int i = 1; i < ui_ChallengeMode.ui_Equipement.equipSlots.Count; i++)
        {
            ui_ChallengeMode.ui_Equipement.equipSlots[i].tag = "Untagged";
        }

        Thumb.DOKill();
        Thumb.transform.position = ui_ChallengeMode.ui_Shortage.shortageSlots[0].position;
        
        // Restart loop: the pointer slides from shortage slot 0 to equip slot 0 in one second,
        // then jumps back and repeats.
        Thumb.DOMove(ui_ChallengeMode.ui_Equipement.equipSlots[0].position, 1.0f).SetLoops(-1, LoopType.Restart);
        Thumb.gameObject.SetActive(true);

        // The hint is anchored to the battle button and raised 150 units, not placed relative to
        // the pointer.
        hintRect.position = ui_ChallengeMode.BtnBattle.image.rectTransform.position;
        hintRect.anchoredPosition += new Vector2(0, 150);
        ShowHint("战斗前你可以配置武功，每个武功只能使用一次，配置好了点击下方的开始战斗按钮即可");
    }

    /// <summary>
    /// Public, and nothing in this class calls it. It starts at 0 and restores the tags and drag
    /// for every slot and skill, including those untouched earlier.
    /// </summary>
    public void onFinish()
    {
        for(int i = 0; i < ui_ChallengeMode.ui_Shortage.shortageSlots.Count; i++)
        {
            if(ui_ChallengeMode.ui_Shortage.shortageSkills.ContainsKey(i))
            {
                ui_ChallengeMode.ui_Shortage.shortageSkills[i].SetCanDrag(true);
                ui_ChallengeMode.ui_Shortage.shortageSkills[i].tag = "SkillUI";
            }
            ui_ChallengeMode.ui_Shortage.shortageSlots[i].tag = "ShortageSlot";
        }

        for(int i =0; i < ui_ChallengeMode.ui_Equipement.equipSlots.Count; i++)
        {
            // Tag string kept exactly as spelled here.
            ui_ChallengeMode.ui_Equipement.equipSlots[i].tag = "EqupeSlot";
        }
        MonoSinglton<UIMgr>.Instance.CloseUI(Identity, true);
        MonoSinglton<GuideManager>.Instance.FinishConditionGuide(GuideManager.ConditionGuideState.OpenChallengeGuide);
    }


    /// <summary>
    /// Counterpart to OnView: leaves guide mode, re-enables saving and forces a save.
    /// </summary>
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
