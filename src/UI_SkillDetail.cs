/*
 * Shows one skill of a group: its base stats, shard progress toward the next star, buff
 * descriptions for star tiers 1, 3, 6 and 10, and attack and health bars comparing the current and
 * next star against the group's max star. SetSkillInfo fills every widget and stores groupType and
 * groupIndex, which the level-up and activate handlers read afterward. Leveling up saves, redraws
 * through SetSkillInfo, and then either opens a preview panel at stars 3, 6 or 10 or replays that
 * group's level-up effect. Both the back and activate buttons return to the skill list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI_SkillDetail : UIBase
{
    public Button backButton;
    public Button activeSkillButton;
    public SkillGroupData.GroupType groupType;
    public int groupIndex;

    public Image skillIcon;

    public Text healthText;
    public Text attackText;

    public Text skillName;
    public Text skillTypeName;

    /// <summary>
    /// 升级按钮
    /// </summary>
    public Button levelUpButton;   
    public Text starText;
    public Text matText_1;
    public Text matText_2;
    public Image matFill;
    /// <summary>
    /// Star thresholds for the four buff rows; SetEffectAlpha walks this in step with
    /// BuffEffectRects, so that array needs at least four entries.
    /// </summary>
    private int[] levelStep = new int[] { 1, 3, 6, 10 };

    public RectTransform atkBarRect;//最终属性中攻击进度条
    public RectTransform hpBarRect;//最终属性中血量进度条
    public RectTransform curStarAtkFill;//当前星级属性中攻击进度条
    public RectTransform curStarHpFill;//当前星级属性中血量进度条
    public RectTransform nextStarAtkFill;//下一星级属性中攻击进度条
    public RectTransform nextStarHpFill;//下一星级属性中血量进度条
    public Text nextStarAtk;//下一星级属性中攻击
    public Text nextStarAddAtk;//下一星级属性中攻击增加
    public Text nextStarHp;//下一星级属性中血量
    public Text nextStarAddHp;//下一星级属性中血量增加

    public Text NextStarEffectText;//下一级效果文本

    public Text[] BuffEfffectTexts;//buff效果描述
    public RectTransform[] BuffEffectRects;//越级显示

    public Image FrameBgImage;//边框图片

    /// <summary>
    /// Indexed by (int)groupType, one effect per group.
    /// </summary>
    public RectTransform[] LevelUpEffects;//升级特效


    public Image TitleBg;
    /// <summary>
    /// Indexed by (int)groupType.
    /// </summary>
    public Sprite[] TitleBgs;

    public Color NormalStarColor;
    /// <summary>
    /// Text colour for the highest buff row the current star has reached; the other rows use
    /// NormalStarColor.
    /// </summary>
    public Color ShowAcStarColor;

    [Header("Buff图标")]
    public Image BuffIcon;

    [Header("升级按钮描述")]
    public Text lvUpText;

    [Header("获取更多")]
    public Button getMoreButton;

    void Start()
    {
        backButton.onClick.AddListener(Back);
        activeSkillButton.onClick.AddListener(ActiveSkill);
        levelUpButton.onClick.AddListener(skillLevelUp);
        // The treasure panel is moved to last sibling so it draws above this panel.
        getMoreButton.onClick.AddListener(() =>
        {
            MonoSinglton<UIMgr>.Instance.OpenUI<UI_Treasure>(UIName.UI_Treasure).transform.SetAsLastSibling();
        });
    }

    /// <summary>
    /// 技能升级
    /// </summary>
    void skillLevelUp()
    {
        //升级音效
        Singlton<AudioManager>.Instance.ClcickButton();
        //先保存升级前数据
        SkillData preSkillData = MonoSinglton<GameManager>.Instance.GetSkillGroup(groupType).GetSkillData(groupIndex);
        // The level-up is saved immediately, and SetSkillInfo then redraws every widget from the
        // new state.
        MonoSinglton<GameManager>.Instance.GetSkillGroup(groupType).SkillLevelUp(groupIndex);
        MonoSinglton<GameManager>.Instance.Save();
        SetSkillInfo(groupType, groupIndex);
        SkillData curSkillData = MonoSinglton<GameManager>.Instance.GetSkillGroup(groupType).GetSkillData(groupIndex);//升级后数据
        var curStarLevel = MonoSinglton<GameManager>.Instance.GetSkillGroup(groupType).GetStarLevel(groupIndex);
        // Reaching star 3, 6 or 10 (e.g. going from 2 to 3) opens the preview with before and
        // after data and returns, so the level-up effect is not played.
        switch (curStarLevel)
        {
            case 3:
            case 6:
            case 10:
                MonoSinglton<UIMgr>.Instance.OpenUI<UI_NewSkillUp>(UIName.UI_NewSkillUp).ShowSkillPreviews(preSkillData, curSkillData);
                return;
        }
        // Toggling off then on restarts the effect's enable behaviour even if it is still active
        // from an earlier level-up.
        LevelUpEffects[(int)groupType].gameObject.SetActive(false);
        LevelUpEffects[(int)groupType].gameObject.SetActive(true);
    }

    void ActiveSkill()
    {
        // Makes this index the group's current selection, then swaps back to the list screen.
        MonoSinglton<GameManager>.Instance.GetSkillGroup(groupType).ChangeGroupIndex(groupIndex);

        MonoSinglton<UIMgr>.Instance.CloseUI(Identity, false);
        MonoSinglton<UIMgr>.Instance.OpenUI<UI_Skills>(UIName.UI_Skills);
    }

    void Back()
    {
        MonoSinglton<UIMgr>.Instance.OpenUI<UI_Skills>(UIName.UI_Skills);
        MonoSinglton<UIMgr>.Instance.CloseUI(Identity, false);
    }

    public override void OnView()
    {
        base.OnView();
        // Hides every level-up effect on open so none left active from an earlier visit shows.
        foreach (RectTransform LevelUpImg in LevelUpEffects)
        {
            LevelUpImg.gameObject.SetActive(false);
        }
    }

    public override void OnDisview()
    {
        base.OnDisview();
        // Hides the shared preview object that SetSkillInfo turned on.
        MonoSinglton<GameManager>.Instance.skillPreview_1.SetActive(false);
    }

    public void SetSkillInfo(SkillGroupData.GroupType groupType, int index)
    {
        SkillGroup skillgroup = MonoSinglton<GameManager>.Instance.GetSkillGroup(groupType);
        SkillGroupData.SingleSkillData singleSkillData = null;
        //如果已解锁 显示当前星级数据
        if (skillgroup.isGroupUnlock(index))
        {
            singleSkillData = MonoSinglton<GameManager>.Instance.GetSkillGroup(groupType).GetSingleSkillData(index);
            activeSkillButton.interactable = true;
        }
        else//未解锁 显示等级数据
        {
            // Locked skills show star-1 data and cannot be activated.
            singleSkillData = MonoSinglton<GameManager>.Instance.GetSkillGroup(groupType).GetSingleSkillData(index, 1);
            activeSkillButton.interactable = false;
        }
        int starLevel = skillgroup.GetStarLevel(index);
        starText.text = starLevel.ToString();
        SkillData skillData = singleSkillData.skillData;
        MonoSinglton<GameManager>.Instance.skillPreview_1.ShowSkill(skillData);
        MonoSinglton<GameManager>.Instance.skillPreview_1.SetActive(true);
        skillIcon.sprite = MonoSinglton<GameManager>.Instance.GetSkillGroup(groupType).GetIcon(index);
        // The frame sprite is chosen by the index within the group, not by group type.
        FrameBgImage.sprite = MonoSinglton<GameConfigMgr>.Instance.gameConfig.GroupSkillDetialBgSprites[index];
        healthText.text = string.Format("血量：{0}", singleSkillData.BaseHealth);
        attackText.text = string.Format("攻击：{0}", singleSkillData.BaseAttack);

        skillName.text = skillData.skillName;
        skillTypeName.text = skillData.skillTypeName;
        //当前拥有碎片
        int curMat = skillgroup.GetCurMat(index);
        //需要碎片
        int needMat = skillgroup.GetNextNeedMat(index);
        // GetNextNeedMat returns int.MaxValue at max level; the bar shows full, and because curMat
        // can never reach int.MaxValue, the level-up button below ends up disabled.
        if (needMat == int.MaxValue)
        {
            matText_1.text = "最高等级";
            matText_2.text = "最高等级";
            matFill.fillAmount = 1;
        }
        else
        {
            matText_1.text = string.Format("{0}/{1}", curMat, needMat);
            matText_2.text = curMat >= needMat ? string.Format("{0}/{1}", curMat, needMat) : "材料不足";
            // For example, 30 of 50 shards gives a fill of 0.6.
            matFill.fillAmount = (float)curMat / (float)needMat;
        }
        levelUpButton.interactable = curMat >= needMat;

        // Stars 2, 5 and 9 are one below the tier stars, so the next press is labelled as an
        // advance.
        lvUpText.text = isSkillEnhance(starLevel) ? "进阶" : "升级";//按钮的升级是否是一个进阶？

        // The clamp keeps nextLv within 1 and the max star, so at max star the next data equals
        // the current data and the gains show +0; a locked skill at star 0 gives nextLv 1.
        int nextLv = Mathf.Clamp(starLevel + 1, 1, skillgroup.MaxStarLevel(index));
        SkillGroupData.SingleSkillData curSkillLevelData = skillgroup.GetSingleSkillData(index, nextLv);
        SkillGroupData.SingleSkillData basicSkillLevelData = skillgroup.GetSingleSkillData(index, 1);
        SkillGroupData.SingleSkillData threeSkillLevelData = skillgroup.GetSingleSkillData(index, 3);
        SkillGroupData.SingleSkillData sixSkillLevelData = skillgroup.GetSingleSkillData(index, 6);
        SkillGroupData.SingleSkillData tenSkillLevelData = skillgroup.GetSingleSkillData(index, 10);

        // The four rows always come from fixed stars 1, 3, 6 and 10, whatever the current star is.
        BuffEfffectTexts[0].text = BuffHelper.GetBuffDesString(basicSkillLevelData.buffData);
        BuffEfffectTexts[1].text = BuffHelper.GetBuffDesString(threeSkillLevelData.buffData);
        BuffEfffectTexts[2].text = BuffHelper.GetBuffDesString(sixSkillLevelData.buffData);
        BuffEfffectTexts[3].text = BuffHelper.GetBuffDesString(tenSkillLevelData.buffData);

        // Runs before this.groupType is assigned below, but it only needs starLevel.
        SetEffectAlpha(starLevel);

        //技能子界面
        this.groupType = groupType;
        groupIndex = index;

        //属性相关


        SkillGroupData.SingleSkillData maxSkillLevelData = skillgroup.GetSingleSkillData(index, skillgroup.MaxStarLevel(index));

        // At star 0 the bars and next-star texts are not touched and keep whatever they showed
        // before.
        if (starLevel>0)
        {
            // Fill is the ratio to max-star attack plus 0.005 per star; e.g. 400/1000 at star 4
            // gives 0.42, and Image.fillAmount clamps anything above 1.
            float nextStarAtk = (float)curSkillLevelData.BaseAttack / (float)maxSkillLevelData.BaseAttack + 0.005f * curSkillLevelData.starLevel;
            nextStarAtkFill.GetComponent<Image>().fillAmount = nextStarAtk;
            float curStarAtk = (float)singleSkillData.BaseAttack / maxSkillLevelData.BaseAttack + 0.005f * singleSkillData.starLevel;
            curStarAtkFill.GetComponent<Image>().fillAmount = curStarAtk;
            float nextStarHp = (float)curSkillLevelData.BaseHealth / maxSkillLevelData.BaseHealth + 0.005f * curSkillLevelData.starLevel;
            nextStarHpFill.GetComponent<Image>().fillAmount = nextStarHp;
            float curStarHp = (float)singleSkillData.BaseHealth / maxSkillLevelData.BaseHealth + 0.005f * singleSkillData.starLevel;
            curStarHpFill.GetComponent<Image>().fillAmount = curStarHp;

            // The value texts show the current star's stats, and the "+" texts show the gain to
            // the next star.
            this.nextStarAtk.text = singleSkillData.BaseAttack.ToString();
            this.nextStarHp.text = singleSkillData.BaseHealth.ToString();
            this.nextStarAddAtk.text = "+" + (curSkillLevelData.BaseAttack - singleSkillData.BaseAttack);
            this.nextStarAddHp.text = "+" + (curSkillLevelData.BaseHealth - singleSkillData.BaseHealth);
            this.NextStarEffectText.text = string.Format(BuffHelper.GetBuffDesString(curSkillLevelData.buffData));
        }

        TitleBg.sprite = TitleBgs[(int)groupType];

        // The icon follows the next star's buff type and is hidden when the config has no icon for
        // it.
        GameConfig.BuffIcon buffIcon = MonoSinglton<GameConfigMgr>.Instance.gameConfig.GetBuffIcon(curSkillLevelData.buffData.buffType);
        if (buffIcon!=null)
        {
            BuffIcon.gameObject.SetActive(true);
            BuffIcon.sprite = buffIcon.buffIcon;
        }
        else
        {
            BuffIcon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each row is first reset to the normal colour without an outline, then set to full alpha if
    /// reached or half alpha if not, and finally the highest reached row is highlighted. For
    /// example, level 7 reaches rows 1, 3 and 6, highlights row 6 and dims row 10; level 0 dims all
    /// rows and highlights none.
    /// </summary>
    public void SetEffectAlpha(int level)
    {
        int showBuff = -1;
        for (int i = 0; i < levelStep.Length; i++)
        {
            // Child 1 of each row must carry both a Text and an Outline.
            BuffEffectRects[i].transform.GetChild(1).GetComponent<Text>().color = NormalStarColor;
            BuffEffectRects[i].transform.GetChild(1).GetComponent<Outline>().enabled = false;

            if (level >= levelStep[i])
            {
                SetObjAlpha(BuffEffectRects[i].transform, 1);
                if (i > showBuff)
                {
                    showBuff = i;
                }
            }
            else
            {
                SetObjAlpha(BuffEffectRects[i].transform, 0.5f);
            }
        }
        if (showBuff >-1)
        {
            BuffEffectRects[showBuff].transform.GetChild(1).GetComponent<Text>().color = ShowAcStarColor;
            BuffEffectRects[showBuff].transform.GetChild(1).GetComponent<Outline>().enabled = true;
        }
    }

    /// <summary>
    /// Keeps each colour's RGB and replaces only the alpha on every Image and Text on trans and its
    /// children.
    /// </summary>
    void SetObjAlpha(Transform trans, float alpha)
    {
        List<Image> images = new List<Image>();
        images.AddRange(trans.GetComponents<Image>());
        images.AddRange(trans.GetComponentsInChildren<Image>());

        List<Text> texts = new List<Text>();
        texts.AddRange(trans.GetComponents<Text>());
        texts.AddRange(trans.GetComponentsInChildren<Text>());

        foreach (Image img in images)
        {
            img.color = new Color(img.color.r, img.color.g, img.color.b, alpha);
        }

        foreach (Text text in texts)
        {
            text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
        }
    }

    /// <summary>
    /// 是否是技能进阶
    /// </summary>
    /// <param name="starLevel"></param>
    public bool isSkillEnhance(int starLevel)
    {
        // True only for stars 2, 5 and 9.
        switch (starLevel)
        {
            case 2:
            case 5:
            case 9:
                return true;
        }
        return false;
    }

}
