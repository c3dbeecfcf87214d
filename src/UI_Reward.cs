/*
 * Runs a reward chest popup. OnView resets the popup and wires its buttons, and ShowReward then
 * builds the reward list from an AwardConfig and starts the chest drop animation. Each click on
 * WindowClick, or the SingleShow coroutine after IntervalTime, moves showIndex to the next reward
 * through ShowIndexAnim and BoxAnimShow. Once every reward has been shown, ShowResult fills a
 * grid, and an ad can add extra draws through DropOtherData. btnGet grants everything in
 * _rewardDatas, saves, runs the finish callback and closes.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UI_Reward : UIBase
{
	public class RewardData
	{
		public SkillGroupData.GroupType Type;

		public int groupIndex;

		public string equipIdentity;

		public QualityLevel equipLevel;

		public int rewardNum;

		public RewardType RewardType;

		public EquipmentData.EquipmentTpye EquipmentType;

		/// <summary>
		/// Picks the kind from equipIdentity alone: an empty identity makes a SkillMat reward, and
		/// any other value makes an Equip reward, with the other fields stored as given.
		/// </summary>
		public RewardData(SkillGroupData.GroupType type, int starLevel, int rewardNum = 1, string equipIdentity = "", QualityLevel equipLevel = QualityLevel.White)
		{
			Type = type;
			groupIndex = starLevel;
			this.rewardNum = rewardNum;
			RewardType = ((!(equipIdentity == "")) ? RewardType.Equip : RewardType.SkillMat);
			this.equipIdentity = equipIdentity;
			this.equipLevel = equipLevel;
		}

		/// <summary>
		/// The meaning of type and level depends on rewardType. Enum.Parse throws if type is not a
		/// member name. BuyMat and Slab keep only the count and leave the other fields at their
		/// defaults.
		/// </summary>
		public RewardData(RewardType rewardType, int rewardNum, string type = "A", int level = 0)
		{
			RewardType = rewardType;
			this.rewardNum = rewardNum;
			switch (rewardType)
			{
			case RewardType.SkillMat:
				Type = (SkillGroupData.GroupType)Enum.Parse(typeof(SkillGroupData.GroupType), type);
				groupIndex = level;
				break;
			case RewardType.Equip:
				equipIdentity = type;
				equipLevel = (QualityLevel)level;
				break;
			case RewardType.EquipMat:
				EquipmentType = (EquipmentData.EquipmentTpye)Enum.Parse(typeof(EquipmentData.EquipmentTpye), type);
				equipLevel = (QualityLevel)level;
				break;
			}
		}

		/// <summary>
		/// SkillMat and Equip rewards are always created with a count of 1, while the other kinds
		/// take AwardCount. Any reward type not listed gives null.
		/// </summary>
		public static RewardData fromLottery(AwardConfig.LotteryData data)
		{
			switch (data.RewardType)
			{
			case RewardType.SkillMat:
				return new RewardData(data.RewardType, 1, data.GroupType.ToString(), data.StarLevel);
			case RewardType.BuyMat:
				return new RewardData(data.RewardType, data.AwardCount);
			case RewardType.Equip:
				return new RewardData(data.RewardType, 1, data.equipIdentity, (int)data.equipLevel);
			case RewardType.EquipMat:
				return new RewardData(data.RewardType, data.AwardCount, data.EquipmentType.ToString(), (int)data.equipLevel);
			case RewardType.Slab:
				return new RewardData(data.RewardType, data.AwardCount);
			default:
				return null;
			}
		}
	}

	/// <summary>
	/// Delay in seconds before SingleShow moves on to the next reward without a click.
	/// </summary>
	private float IntervalTime = 1f;

	public Image BackGround;

	public GameObject BoxPart;

	public GameObject AwardPart;

	public GameObject back;

	public Button WindowClick;

	[Header("抽奖结束界面")]
	public GameObject ResultPage;

	public Transform RewardGroup;

	public Button btnGet;

	public Button btnGetOther;

	private List<RewardData> _rewardDatas;

	public RewardData _dropData;

	private int showIndex;

	private Action finishAction;

	[Header("第一次向上")]
	public float OneUp = 0.15f;

	[Header("第一次向下")]
	public float OneDown = 0.1f;

	public ParticleSystem baozha;

	public ParticleSystem daiji;

	private AwardConfig _config;

	[Header("音效")]
	public string openSound;

	public string clickSound;

	public GameObject rewardTemplate;

	/// <summary>
	/// Height-to-width ratio of a result cell, applied to the width computed in caculateGroup.
	/// </summary>
	private float templateScale = 1.31547618f;

	public override void OnView()
	{
		// Pauses the battle one second after the popup opens, so the popup's first frames still
		// run.
		MonoSinglton<TimerManager>.Instance.ApplyTimer(1f, delegate
		{
			MonoSinglton<GameManager>.Instance.PauseBattle();
		}, true);
		base.transform.SetAsLastSibling();
		ResultPage.SetActive(value: false);
		WindowClick.interactable = false;
		// ShowReward adds to this list, so OnView must run first for each showing.
		_rewardDatas = new List<RewardData>();
		_dropData = null;
		base.OnView();
		back.SetActive(value: false);
		BackGround.gameObject.SetActive(value: false);
		BoxPart.gameObject.SetActive(value: false);
		AwardPart.gameObject.SetActive(value: false);
		// Each listener added here is removed in OnDisview, so handlers do not stack when the
		// popup is opened again.
		back.GetComponent<Button>().onClick.AddListener(delegate
		{
			OnDisview();
		});
		btnGet.onClick.AddListener(delegate
		{
			foreach (RewardData rewardData in _rewardDatas)
			{
				int i;
				switch (rewardData.RewardType)
				{
				case RewardType.SkillMat:
					// groupIndex is passed minus one, so a stored value of 1 reaches GainMat as 0.
					MonoSinglton<GameManager>.Instance.GetSkillGroup(rewardData.Type).GainMat(rewardData.groupIndex - 1, rewardData.rewardNum);
					break;
				case RewardType.BuyMat:
					MonoSinglton<GameManager>.Instance.GainBuyLevelMat(rewardData.rewardNum);
					break;
				case RewardType.Equip:
					for (i = 0; i < rewardData.rewardNum; i++)
					{
						MonoSinglton<GameManager>.Instance.GainEquipment(new PlayerEquipment(rewardData.equipIdentity, rewardData.equipLevel));
					}
					break;
				case RewardType.EquipMat:
					Singlton<BlueprintManager>.Instance.GainBlueprint(rewardData.EquipmentType, rewardData.equipLevel, rewardData.rewardNum);
					break;
				case RewardType.Slab:
					MonoSinglton<GameManager>.Instance.GainEquipMat(rewardData.rewardNum);
					break;
				}
			}
			// Saves once after all grants, before the callback and the close.
			MonoSinglton<GameManager>.Instance.Save();
			if (finishAction != null)
			{
				finishAction();
			}
			ResultPage.SetActive(value: false);
			OnDisview();
		});
	}

	public void ShowReward(AwardConfig config, Action onFinish = null)
	{
		finishAction = onFinish;
		// With no config, the callback still fires so the caller can continue, and nothing is
		// shown.
		if (config == null)
		{
			if (finishAction != null)
			{
				finishAction();
			}
			return;
		}
		config.LoadTable();
		_config = config;
		btnGetOther.gameObject.SetActive(config.showOtherReward);
		BoxPart.GetComponent<Image>().sprite = config.boxImage;
		showIndex = 0;
		DoOneAnim();
		// Fixed BuyMat and Slab amounts go in first. They are added only when positive.
		if (config.buyMat > 0)
		{
			_rewardDatas.Add(new RewardData(RewardType.BuyMat, config.buyMat));
		}
		if (config.slab > 0)
		{
			_rewardDatas.Add(new RewardData(RewardType.Slab, config.slab));
		}
		int drawCount = config.dropCount;
		// The guaranteed drop uses one of the dropCount slots. For example, dropCount 3 leaves 2
		// random draws. When dropInGroup is false, the group is a random integer from 0 up to, but
		// not including, the number of player skill groups.
		if (config.hasMustDrop)
		{
			drawCount--;
			SkillGroupData.GroupType type = config.dropGroup;
			if (!config.dropInGroup)
			{
				type = (SkillGroupData.GroupType)UnityEngine.Random.Range(0, MonoSinglton<GameManager>.Instance.GetPlayerData().playerSkillGroups.Count);
			}
			_dropData = new RewardData(type, config.dropStar, config.dropNum, config.equipIdentity, config.equipLevel);
			_rewardDatas.Add(_dropData);
		}
		// Random draws are skipped entirely when DropAll is set, and the full drop table is added
		// below instead. Null draws are ignored. A draw matching an existing entry of the same
		// type only raises that entry's count.
		if (drawCount > 0 && !config.DropAll)
		{
			for (int i = 0; i < drawCount; i++)
			{
				RewardData data = config.getRandomReward();
				if (data != null)
				{
					bool merged = false;
					if (_rewardDatas.Count > 0)
					{
						using IEnumerator<RewardData> enumerator = _rewardDatas.Where((RewardData rewardData) => rewardData.RewardType == data.RewardType).GetEnumerator();
						while (enumerator.MoveNext())
						{
							RewardData current = enumerator.Current;
							switch (data.RewardType)
							{
							case RewardType.SkillMat:
								if (data.Type == current.Type && data.groupIndex == current.groupIndex)
								{
									merged = true;
									current.rewardNum += data.rewardNum;
								}
								break;
							case RewardType.Equip:
								if (data.equipLevel == current.equipLevel && data.equipIdentity == current.equipIdentity)
								{
									merged = true;
									current.rewardNum += data.rewardNum;
								}
								break;
							case RewardType.EquipMat:
								if (data.equipLevel == current.equipLevel && data.EquipmentType == current.EquipmentType)
								{
									merged = true;
									current.rewardNum += data.rewardNum;
								}
								break;
							case RewardType.BuyMat:
							case RewardType.Slab:
								if (data.Type == current.Type)
								{
									merged = true;
									current.rewardNum += data.rewardNum;
								}
								break;
							}
						}
						if (merged)
						{
							continue;
						}
					}
					_rewardDatas.Add(data);
				}
			}
		}
		if (config.DropAll)
		{
			_rewardDatas.AddRange(config.getAllDrop());
		}
		// Sorts by groupIndex first and by Type second. The index comparison is doubled so it
		// always outweighs the Type comparison. For example, x.groupIndex 2 against 1 with x.Type
		// lower gives 2 - 1 = 1, so x goes after y.
		_rewardDatas.Sort((RewardData x, RewardData y) => x.groupIndex.CompareTo(y.groupIndex) * 2 + x.Type.CompareTo(y.Type));
		// Clicks are accepted only once DoOneAnim finishes and makes WindowClick interactable.
		WindowClick.onClick.AddListener(onWindowClick);
	}

	private void onWindowClick()
	{
		AwardPart.SetActive(value: false);
		// Stopping by name works because SingleShow is started by name. This keeps the pending
		// auto-advance from showing a second reward after a click has already advanced.
		StopCoroutine("SingleShow");
		ShowIndexAnim();
	}

	private void BoxAnimShow()
	{
		// Takes the current reward and advances showIndex before animating, so SingleShow and
		// ShowIndexAnim see the next position.
		RewardData data = _rewardDatas[showIndex];
		showIndex++;
		AwardPart.SetActive(value: true);
		// Drops the panel 300 units below its current spot, then tweens it up to y 200 in 0.3
		// seconds.
		AwardPart.GetComponent<RectTransform>().localPosition -= new Vector3(0f, 300f, 0f);
		AwardPart.transform.DOLocalMoveY(200f, 0.3f).OnComplete(delegate
		{
			StartCoroutine("SingleShow");
			WindowClick.interactable = true;
		}).SetUpdate(isIndependentUpdate: true);
		AwardPart.GetComponentInChildren<UI_Reward_Item>().Init(data);
	}

	private void ShowIndexAnim()
	{
		daiji.Stop();
		daiji.gameObject.SetActive(value: false);
		// Past the last reward, the result page is shown instead of another reward.
		if (showIndex >= _rewardDatas.Count)
		{
			WindowClick.interactable = true;
			MonoSinglton<SoundMgr>.Instance.PlaySound(openSound);
			ShowResult();
		}
		else
		{
			WindowClick.interactable = false;
			// Only the first reward plays the burst effect and swaps to the open-box sprite. Later
			// rewards only squash the box and play the idle effect.
			if (showIndex == 0)
			{
				BoxPart.transform.DOScaleY(0.8f, 0.15f).OnComplete(delegate
				{
					baozha.gameObject.SetActive(value: true);
					baozha.Play();
					BoxPart.transform.DOScaleY(1f, 0.15f).OnComplete(delegate
					{
						MonoSinglton<SoundMgr>.Instance.PlaySound(openSound);
						BoxPart.GetComponent<Image>().sprite = _config.boxOpenImage;
						baozha.gameObject.SetActive(value: false);
						daiji.gameObject.SetActive(value: true);
						daiji.Play();
						BoxAnimShow();
					}).SetUpdate(isIndependentUpdate: true);
				}).SetUpdate(isIndependentUpdate: true);
			}
			else
			{
				BoxPart.transform.DOScaleY(0.8f, 0.15f).OnComplete(delegate
				{
					BoxPart.transform.DOScaleY(1f, 0.15f).OnComplete(delegate
					{
						MonoSinglton<SoundMgr>.Instance.PlaySound(openSound);
						daiji.gameObject.SetActive(value: true);
						daiji.Play();
						BoxAnimShow();
					}).SetUpdate(isIndependentUpdate: true);
				}).SetUpdate(isIndependentUpdate: true);
			}
		}
	}

	private void DoOneAnim()
	{
		BoxPart.SetActive(value: true);
		Vector3 localPosition = BoxPart.transform.GetComponent<RectTransform>().localPosition;
		BoxPart.GetComponent<Image>().color = new UnityEngine.Color(255f, 255f, 255f, 0f);
		BoxPart.transform.localScale = new Vector3(0.4f, 0.6f, 0.6f);
		// Starts the box at the BoxPos child's position. The box's original position is kept in
		// localPosition, and the sequence moves back to it at the end.
		BoxPart.transform.GetComponent<RectTransform>().localPosition = base.transform.Find("BoxPos").transform.GetComponent<RectTransform>().localPosition;
		Vector3 localPosition2 = BoxPart.GetComponent<RectTransform>().localPosition;
		Sequence s = DOTween.Sequence();
		s.Append(BoxPart.GetComponent<Image>().DOFade(1f, OneUp));
		s.Join(BoxPart.transform.DOScaleX(0.6f, OneUp));
		s.Join(BoxPart.transform.DOLocalMoveY(localPosition2.y + 100f, OneUp)).SetEase(Ease.OutBack);
		s.Append(BoxPart.transform.DOLocalMoveY(localPosition2.y, OneDown)).SetEase(Ease.OutBounce);
		// Starts the vertical squash slightly before the fall ends. With the defaults 0.15 and
		// 0.1, it begins at 0.23 seconds.
		s.Insert(OneUp + OneDown - 0.02f, BoxPart.transform.DOScaleY(0.5f, OneDown));
		s.Append(BoxPart.transform.DOScaleY(0.6f, OneDown));
		s.AppendInterval(0.3f);
		s.Append(BoxPart.transform.DOScaleY(0.4f, 0.15f));
		s.Append(BoxPart.transform.DOScale(Vector3.one, 0.25f));
		s.Join(BoxPart.transform.DOLocalMoveY(localPosition2.y + 150f, 0.25f)).SetEase(Ease.OutBack);
		s.Append(BoxPart.transform.DOLocalMoveY(localPosition.y, 1.2f));
		// When the drop finishes, the backdrop appears and clicking is enabled, which lets
		// onWindowClick begin revealing rewards.
		s.OnComplete(delegate
		{
			BackGround.gameObject.SetActive(value: true);
			WindowClick.interactable = true;
			daiji.gameObject.SetActive(value: true);
			daiji.Play();
		}).SetUpdate(isIndependentUpdate: true);
		s.PlayForward();
	}

	private IEnumerator SingleShow()
	{
		yield return new WaitForSeconds(IntervalTime);
		if (showIndex > _rewardDatas.Count - 1)
		{
			ShowResult();
		}
		else
		{
			ShowIndexAnim();
		}
	}

	private void ShowResult()
	{
		AwardPart.gameObject.SetActive(value: false);
		daiji.Stop();
		daiji.gameObject.SetActive(value: false);
		// Both the click path and the coroutine can reach this point, and this guard keeps the
		// grid from being built twice.
		if (ResultPage.activeInHierarchy)
		{
			return;
		}
		ResultPage.SetActive(value: true);
		for (int i = 0; i < RewardGroup.childCount; i++)
		{
			// Destroy takes effect at the end of the frame, so childCount stays the same while
			// this loop walks the indices.
			UnityEngine.Object.Destroy(RewardGroup.GetChild(i).gameObject);
		}
		caculateGroup();
		foreach (RewardData rewardData in _rewardDatas)
		{
			UnityEngine.Object.Instantiate(rewardTemplate, RewardGroup).GetComponent<UI_Reward_Item>().Init(rewardData);
		}
		// Clears earlier listeners so a later showing does not attach a second ad handler.
		btnGetOther.onClick.RemoveAllListeners();
		btnGetOther.onClick.AddListener(delegate
		{
			if (!GDTAD.couldShow())
			{
				UI_Tips.ShowTips("今天广告获取已达上限,请明天再来");
			}
			else
			{
				// The callback is set before the ad starts. The button is hidden only after a
				// completed ad, so at most one bonus is granted per showing.
				GDTAD.ADFinishCallBack = delegate(bool adComplete)
				{
					if (adComplete)
					{
						btnGetOther.gameObject.SetActive(value: false);
						DropOtherData();
					}
				};
				GDTAD.ShowReward("getMoreMat");
			}
		});
	}

	private void caculateGroup()
	{
		// More than nine rewards switch the grid from 3 to 4 columns. Width is the canvas minus 40
		// padding on each side and 20 per gap. For example, a 1080 canvas gives (1080 - 80 - 40) /
		// 3 = 320 wide cells that are about 421 tall.
		int columns = ((_rewardDatas.Count > 9) ? 4 : 3);
		float cellWidth = (MonoSinglton<UIMgr>.Instance.canvasWidth - 80f - 20 * (columns - 1)) / columns;
		GridLayoutGroup grid = RewardGroup.GetComponent<GridLayoutGroup>();
		grid.padding = new RectOffset(40, 40, 0, 0);
		grid.cellSize = new Vector2(cellWidth, cellWidth * templateScale);
		grid.spacing = new Vector2(20f, 15f);
		grid.constraintCount = columns;
	}

	private void DropOtherData()
	{
		// The ad grants two draws plus the player's treasure addition. Draws are merged only when
		// they are the same kind of reward with matching fields.
		int drawCount = 2 + MonoSinglton<GameManager>.Instance.GetAcuTreasureAddition();
		List<RewardData> list = new List<RewardData>();
		for (int i = 0; i < drawCount; i++)
		{
			RewardData randomReward = _config.getRandomReward();
			if (randomReward == null)
			{
				continue;
			}
			bool merged = false;
			foreach (RewardData item in from t in list
				where t.RewardType == randomReward.RewardType && t.Type == randomReward.Type && t.groupIndex == randomReward.groupIndex && t.equipIdentity == randomReward.equipIdentity && t.equipLevel == randomReward.equipLevel && t.EquipmentType == randomReward.EquipmentType
				select t)
			{
				item.rewardNum += randomReward.rewardNum;
				merged = true;
				break;
			}
			if (!merged)
			{
				list.Add(randomReward);
			}
		}
		// Adding the bonus rewards to _rewardDatas means btnGet grants them too. Only the new
		// items are instantiated, marked isOther, and appended after the existing cells.
		_rewardDatas.AddRange(list);
		caculateGroup();
		foreach (RewardData otherReward in list)
		{
			UnityEngine.Object.Instantiate(rewardTemplate, RewardGroup).GetComponent<UI_Reward_Item>().Init(otherReward, isOther: true);
		}
	}

	public override void OnDisview()
	{
		MonoSinglton<GameManager>.Instance.ResumeBattle();
		base.OnDisview();
		WindowClick.onClick.RemoveAllListeners();
		// Restores normal time scale when the popup closes.
		Time.timeScale = 1f;
		BackGround.gameObject.SetActive(value: false);
		BoxPart.gameObject.SetActive(value: false);
		AwardPart.gameObject.SetActive(value: false);
		back.GetComponent<Button>().onClick.RemoveAllListeners();
		btnGet.onClick.RemoveAllListeners();
	}
}
