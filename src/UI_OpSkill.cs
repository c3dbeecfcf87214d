/*
 * Drives one skill tile inside a skill group list. SetGroupInfo fills the tile from the
 * GameManager's SkillGroup for the given type and index: icon, star level, material progress,
 * name, lock state and the level-up arrow. Tapping the tile opens UI_SkillDetail and clears the
 * skill's "new" mark. A "new skill" hint pulses in a loop driven by TimerManager and DOTween for
 * as long as isShowSkillHintAnima is true. SetTopSkillHint hides that hint while the top-skill
 * badge is shown and brings it back when the badge is hidden.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI_OpSkill : MonoBehaviour
{
	public Button skillButton;
	public SkillGroupData.GroupType groupType;

	public int groupIndex;
	public Image iconImage;
	public Text nameImage;
	public Text skillTypeName;
	public Text startLvtext;
	public Color lockColor;
	public Image bgImage;

	public Image selectImage;
	public Image fillMatImage;
	public Text matText;

	public GameObject levelUpArrow;

	/// <summary>
	/// True while the new-skill hint is shown; the animation loop checks it before each pulse, so
	/// clearing it ends the loop.
	/// </summary>
	private bool isShowSkillHintAnima;

	[Header("新技能提示")]
	public RectTransform newSkillHint;

	[Header("最强技能提示")]
	public RectTransform skillTopHint;

	public void SetTopSkillHint(bool show)
	{
		skillTopHint.gameObject.SetActive(show);
		if(show)
		{
			// The new-skill hint is only restored or hidden when it is flagged; an unflagged hint
			// stays hidden.
			if(isShowSkillHintAnima)
			{
				newSkillHint.gameObject.SetActive(false);
			}
		}
		else
		{
			if(isShowSkillHintAnima)
			{
				newSkillHint.gameObject.SetActive(true);
			}
		}
	}
 
	private void OnEnable()
	{

	}

	private void OnDisable()
	{
		HideNewSkillHint();
	}

	void Start()
    {
		skillButton.onClick.AddListener(SelectSkill);
	}

	void SelectSkill()
	{
		var detail = MonoSinglton<UIMgr>.Instance.OpenUI<UI_SkillDetail>("UI_SkillDetail");
		detail.SetSkillInfo(groupType, groupIndex);

		MonoSinglton<GameManager>.Instance.RemoveNewSkill(groupType,groupIndex);

	}

	public void SetGroupInfo(SkillGroupData.GroupType groupType,int index)
	{
		SetSelected(false);
		groupIndex = index;
		this.groupType = groupType;
		SkillGroup skillGroup = MonoSinglton<GameManager>.Instance.GetSkillGroup(groupType);
		bgImage.sprite = MonoSinglton<GameConfigMgr>.Instance.gameConfig.GroupSkillBgSprites[index];
		iconImage.sprite = skillGroup.GetIcon(index);

		int lv = skillGroup.GetStarLevel(index);
		startLvtext.text = lv.ToString();

		int curMat = skillGroup.GetCurMat(groupIndex);
		int needMat = skillGroup.GetNextNeedMat(groupIndex);
		// A needMat of int.MaxValue marks the top level: the fill is forced to full and the text
		// shows the max-level label.
		fillMatImage.fillAmount = (float)curMat / (float)needMat;
		if (needMat == int.MaxValue)
		{
			fillMatImage.fillAmount = 1;
			matText.text = string.Format("最高等级");
		}
		else
		{
			matText.text = string.Format("{0}/{1}",curMat,needMat);
		}

		SkillData skillData = null;
		// Locked skills still show a name, taken from GetSkillData with a second argument of 1,
		// and their button is disabled.
		if (skillGroup.isGroupUnlock(index))
		{
			 skillData = skillGroup.GetSkillData(index);
			iconImage.color = Color.white;
			skillButton.interactable = true;
		}
		else
		{
			skillData = skillGroup.GetSkillData(index,1);
			iconImage.color = lockColor;
			skillButton.interactable = false;
		}

		if (skillData != null)
		{
			nameImage.text = skillData.skillName;
			skillTypeName.text = skillData.skillTypeName;
		}
		else
		{
			Debug.Log("Get Skill Index = "+ index);
		}

		// At the top level needMat is int.MaxValue, so the arrow stays hidden.
		levelUpArrow.SetActive(curMat >= needMat);

		if (MonoSinglton<GameManager>.Instance.isNewSkill(groupType,groupIndex))
		{
			ShowNewSkillHint();
		}
		else
		{
			HideNewSkillHint();
		}
	}

	public void SetSelected(bool selected)
	{
		selectImage.gameObject.SetActive(selected);
	}

	public void ShowNewSkillHint()
	{
		// The early return stops a second call from starting a second overlapping pulse loop.
		if(isShowSkillHintAnima)
		{
			return;
		}
		newSkillHint.gameObject.SetActive(true);
		isShowSkillHintAnima = true;
		NewSkillHintAnima();
	}

	void NewSkillHintAnima()
	{
		 if (isShowSkillHintAnima)
				 MonoSinglton<TimerManager>.Instance.ApplyTimer(1.0f,()=> {
				if (isShowSkillHintAnima)
						{

							 newSkillHint.DOKill();
								Sequence seq = DOTween.Sequence();
						seq.Append(newSkillHint.DOScale(new Vector3(1.5f, 1, 1), 0.1f));
						seq.Append(newSkillHint.DOScale(new Vector3(1f, 1.5f, 1), 0.1f));
						seq.Append(newSkillHint.DOScale(Vector3.one, 0.1f));
						// SetUpdate(true) runs the tween on unscaled time, so the pulse keeps
						// going while time scale is paused.
						seq.SetUpdate(true).OnComplete(NewSkillHintAnima);
				}
				},true);
	}

	public void HideNewSkillHint()
	{
		// Clearing the flag stops the loop at its next check, and DOKill stops any pulse in
		// progress.
		if(!isShowSkillHintAnima)
		{
			return;
		}
		newSkillHint.gameObject.SetActive(false);
		isShowSkillHintAnima = false;
		newSkillHint.DOKill();
	}

}
