/*
 * Skill list screen with three rows of skill slots, one for each group A, B and C, plus two level
 * counters with material progress bars. Awake spaces the rows and caches the slot components. Each
 * time the screen opens, the battle is paused and Refresh redraws all slots and counters; closing
 * the screen resumes the battle. In each row, the current selection is marked and the unlocked
 * slot with the highest base attack is flagged.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class UI_Skills : UIBase
{

    public Button backButton;
    public float opSkillSizeX = 150f;
    public HorizontalLayoutGroup AlayoutGroup;
    public UI_OpSkill[] AopSkill;
    public HorizontalLayoutGroup BlayoutGroup;
    public UI_OpSkill[] BopSkill;
    public HorizontalLayoutGroup ClayoutGroup;
    public UI_OpSkill[] CopSkill;

    [Header("悟性等级")]
    public Button buttonBuyLevel;
    public Text buyLevelText;
    public Text buyMatText;//购买1级时使用
    public Image buyLevelFill;//购买1级时使用
    public GameObject buyLevelArrow;

    [Header("内功等级")]
    public Button buttonShortageLevel;
    public Text shortageLevelText;
    public Text shortageMatText;//购买1级时使用
    public Image shortageLevelFill;//购买1级时使用

    void Awake()
    {
        // Spacing spreads five slots across the canvas; e.g. width 1080 and slot size 150 give
        // (1080-750)/5 = 66.
        float spacing = (MonoSinglton<UIMgr>.Instance.canvasWidth - 5 * opSkillSizeX) / 5;
        // Replaces the inspector arrays with the slots found under each layout, in hierarchy
        // order; slot i stands for group index i.
        AopSkill = AlayoutGroup.GetComponentsInChildren<UI_OpSkill>();
        AlayoutGroup.spacing = spacing;
        BopSkill = BlayoutGroup.GetComponentsInChildren<UI_OpSkill>();
        BlayoutGroup.spacing = spacing;
        CopSkill = ClayoutGroup.GetComponentsInChildren<UI_OpSkill>();
        ClayoutGroup.spacing = spacing;
        backButton.onClick.AddListener(Back);
        buttonBuyLevel.onClick.AddListener(openBuyLevel);
        buttonShortageLevel.onClick.AddListener(openShortageLevel);
    }

    void openBuyLevel()
    {
        MonoSinglton<UIMgr>.Instance.OpenUI<UI_Quality>(UIName.UI_Quality);
    }
    void openShortageLevel()
    {
    }


    void Back()
    {
        MonoSinglton<UIMgr>.Instance.CloseUI(Identity, false);
    }

    /// <summary>
    /// Binds slot i to group index i and finds the unlocked slot with the highest base attack;
    /// because the test is &gt;=, a later slot wins a tie.
    /// </summary>
    void RefreshOpSkill(UI_OpSkill[] opSkills, SkillGroupData.GroupType groupType)
    {
        double maxatk = 0;
        int topSkillIndex = 0;
        SkillGroup group = MonoSinglton<GameManager>.Instance.GetSkillGroup(groupType);
        for (int i = 0; i < opSkills.Length; i++)
        {
            opSkills[i].SetGroupInfo(groupType, i);
            if (group.groupIndex == i)
            {
                opSkills[i].SetSelected(true);
            }
            opSkills[i].SetTopSkillHint(false);
            if (group.isGroupUnlock(i) && group.GetSingleSkillData(i).BaseAttack >= maxatk)
            {
                maxatk = group.GetSingleSkillData(i).BaseAttack;
                topSkillIndex = i;
            }
        }
        // If nothing is unlocked, topSkillIndex stays 0 and this check keeps the hint off.
        if (group.isGroupUnlock(topSkillIndex))
        {
            opSkills[topSkillIndex].SetTopSkillHint(true);
        }
    }


    void Refresh()
    {
        RefreshOpSkill(AopSkill, SkillGroupData.GroupType.A);
        RefreshOpSkill(BopSkill, SkillGroupData.GroupType.B);
        RefreshOpSkill(CopSkill, SkillGroupData.GroupType.C);

        #region 购买等级
        int curBuyLevel = MonoSinglton<GameManager>.Instance.GetPlayerData().buyLevel;
        buyLevelText.text = curBuyLevel.ToString();
        // No config row for the next level means the max level has been reached.
        BuyConfigTable.BuyConfigData nextData = MonoSinglton<GameConfigMgr>.Instance.FindBuyData(curBuyLevel + 1);
        if (nextData == null)
        {
            buyLevelFill.fillAmount = 1;
            buyMatText.text = string.Format("最高等级");
            buyLevelArrow.SetActive(false);
        }
        else
        {
            int curMat = MonoSinglton<GameManager>.Instance.GetPlayerData().buyMat;
            buyMatText.text = string.Format("{0}/{1}", curMat, nextData.NeedMat);
            // The arrow appears only when the owned material covers the next level's cost.
            buyLevelArrow.SetActive(curMat >= nextData.NeedMat);
            buyLevelFill.fillAmount = (float)curMat / (float)nextData.NeedMat;
        }
        #endregion
        #region 短缺等级
        int shortatLevel = MonoSinglton<GameManager>.Instance.GetPlayerData().shortageLevel;
        int curShortageMat = MonoSinglton<GameManager>.Instance.GetPlayerData().shortageMat;
        // shortageNeedMat is indexed by the current level; past its end the level is at max, and
        // the 0 is never used as a divisor.
        int needShortageMat = shortatLevel < MonoSinglton<GameConfigMgr>.Instance.gameConfig.shortageNeedMat.Count ? MonoSinglton<GameConfigMgr>.Instance.gameConfig.shortageNeedMat[shortatLevel] : 0;
        shortageLevelText.text = shortatLevel.ToString();
        if (shortatLevel >= MonoSinglton<GameConfigMgr>.Instance.gameConfig.shortageNeedMat.Count)
        {
            shortageLevelFill.fillAmount = 1;
            shortageMatText.text = "最高等级";
        }
        else
        {
            shortageMatText.text = string.Format("{0}/{1}", curShortageMat, needShortageMat);
            shortageLevelFill.fillAmount = (float)curShortageMat / (float)needShortageMat;
        }
        #endregion
    }

    public override void OnView()
    {
        base.OnView();
        // Pauses the battle while this screen is open; OnDisview resumes it.
        MonoSinglton<GameManager>.Instance.PauseBattle();
        Refresh();
    }

    public override void OnDisview()
    {
        base.OnDisview();
        MonoSinglton<GameManager>.Instance.ResumeBattle();
    }
}
