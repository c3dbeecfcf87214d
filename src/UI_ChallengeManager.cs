/*
 * Drives the challenge map screen. Start sizes the stage row and map grid to the canvas width,
 * spawns one map item per configured challenge and picks the starting map. ChooseMap then redraws
 * the stage row from that map's saved progress count in challengeResult and wires each button.
 * Counts 0 to 4 mark how many stages are won, 5 makes the reward box claimable, and 6 or more lets
 * the next unlocked map be chosen. Claiming the box passes ChallengeWin to the reward screen as
 * its callback, and ChallengeWin may advance CurMapIndex. OnView puts the game into challenge mode
 * and Back returns it to scene-level mode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_ChallengeManager : UIBase
{
	public Image ChallengeIcon;

	public RectTransform MapGroup;

	public RectTransform ChallengeGroup;

	public int CurMapIndex { get; private set; }

	private ChallengeData _challenge;
	private ChallengeData.ChallengeItem _challengeItem;

	public ChalllengeMapItem mapTemplate;

	public RectTransform PointIndex;
	public Button PointTips;
	public Text ChallengeName;
	[HideInInspector]
	public bool hasInit = false;

	void Start()
	{
		// The six buttons are square. 60 is the left and right padding set below and 50 is five
		// 10-unit gaps, so on a 720-wide canvas each side is (720 - 110) / 6 ≈ 101.7.
		float navHeight = (MonoSinglton<UIMgr>.Instance.canvasWidth - 60 - 50) / 6;
		ChallengeGroup.GetComponent<HorizontalLayoutGroup>().padding = new RectOffset(30, 30, 0, 0);
		ChallengeGroup.GetComponent<HorizontalLayoutGroup>().spacing = 10;
		for (int i = 0; i < ChallengeGroup.childCount; i++)
		{
			ChallengeGroup.GetChild(i).GetComponent<RectTransform>().sizeDelta = new Vector2(navHeight, navHeight);

		}

		/*******************修改矿点布局*****************/
		GridLayoutGroup gridLayout = MapGroup.GetComponent<GridLayoutGroup>();
		// Splits the width left after three cells and 30 units of margin into the two gaps between
		// columns. A 720 canvas with 200-wide cells gives (720 - 600 - 30) * 0.5 = 45.
		float spacex = (MonoSinglton<UIMgr>.Instance.canvasWidth - 3 * (float)gridLayout.cellSize.x - 10 - 20) * 0.5f;
		gridLayout.spacing = new Vector2(spacex, gridLayout.spacing.y);
		// This is the map to open first. It stays 0 unless a finished map has an unlocked
		// successor, and the last such map in config order wins.
		int ToghterIndex = 0;
		// Map items are built only once. If the grid already has children, nothing is added and
		// map 0 is selected.
		if (MapGroup.childCount == 0)
		{
			foreach (ChallengeData it in MonoSinglton<GameConfigMgr>.Instance.ChallengeDatas)
			{
				GameObject go = GameObject.Instantiate(mapTemplate.gameObject, MapGroup);
				// Pads challengeResult with zeros so that mapIndex is a valid index. With Count 2
				// and mapIndex 4, it adds 4 - 2 + 1 = 3 entries, giving Count 5.
				if (it.mapIndex >= MonoSinglton<GameManager>.Instance.GetAdditionData().challengeResult.Count)
				{
					for (int i = 0; i < it.mapIndex - MonoSinglton<GameManager>.Instance.GetAdditionData().challengeResult.Count + 1; i++)
						MonoSinglton<GameManager>.Instance.GetAdditionData().challengeResult.Add(0);
				}
				go.GetComponent<ChalllengeMapItem>().SetupMap(it);
				// A result of 6 or more means this map is finished. The next map is chosen only if
				// it exists and the player's highest passed scene level reaches its unlockLevel.
				if (MonoSinglton<GameManager>.Instance.GetAdditionData().challengeResult[it.mapIndex] >= 6 && it.mapIndex < (MonoSinglton<GameConfigMgr>.Instance.ChallengeDatas.Count - 1))
				{
					if (MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel >= MonoSinglton<GameConfigMgr>.Instance.ChallengeDatas[it.mapIndex + 1].unlockLevel)
						ToghterIndex = it.mapIndex + 1;

				}
			}
		}
		ChooseMap(ToghterIndex);
	}

	public GameObject AwardTips;
	public GameObject ChallengePop;
	public Sprite WinBg;
	public Sprite UnLockBg;

	[Header("挑战扫荡")]
	public UI_ChallengeSwap ui_ChallengeSwap;

	public void ClosePop()
	{
		// Restores the popup's default text, because the stage tip buttons overwrite it with
		// per-stage tips.
		ChallengePop.GetComponentInChildren<Text>().text = "在挑战模式中，内力无法发挥作用，敌人会比普通关卡更强。挑战成功可以获得装备。";
		ChallengePop.SetActive(false);
	}

	public void BindChallenge()
	{
		// Closes this screen, then passes the stage item cached by the last ChooseMap call with
		// progress below 5 to the battle screen.
		MonoSinglton<UIMgr>.Instance.CloseUI(this.Identity);
		MonoSinglton<UIMgr>.Instance.OpenUI<UI_ChallengeMode>("UI_ChallengeMode").SetupChallenge(_challengeItem);
	}

	public override void OnView()
	{
		base.OnView();
		// Enters challenge mode from a reset state: no enemies, the player revived, idle and
		// without buffs, and the main bar hidden.
		MonoSinglton<GameManager>.Instance.SetGameMode(GameManager.GameMode.ChallengeMode);
		MonoSinglton<BattleManager>.Instance.EndBattleAndClearAllEnemy();
		MonoSinglton<BattleManager>.Instance.playerCtl.Status.Reborn();
		MonoSinglton<BattleManager>.Instance.playerCtl.SwitchState<IdleState>();
		MonoSinglton<BattleManager>.Instance.playerCtl.ClearAllBuff();
		MonoSinglton<UIMgr>.Instance.OpenUI<UI_Main>("UI_Main").HideBar();

		MonoSinglton<BackgroundManager>.Instance.CheckChangeChallengeBg(CurMapIndex);

		MonoSinglton<GameManager>.Instance.PauseBattle();
		// The first view only sets hasInit and leaves the initial selection to Start. Later views
		// reselect CurMapIndex so the stage row shows progress gained since then.
		if (hasInit == false)
		{
			hasInit = true;
		}
		else
		{
			ChooseMap(CurMapIndex);
		}
		ui_ChallengeSwap.RefreshState();
	}

	public void ChallengeWin()
	{
		// After half a second, raises the current map's progress, applies the same
		// advance-to-next-map rule Start uses, and redraws.
		MonoSinglton<TimerManager>.Instance.ApplyTimer(0.5f, () =>
			{
				MonoSinglton<GameManager>.Instance.ChallengeLevelUp(CurMapIndex);
				if (MonoSinglton<GameManager>.Instance.GetAdditionData().challengeResult[CurMapIndex] >= 6 && CurMapIndex < (MonoSinglton<GameConfigMgr>.Instance.ChallengeDatas.Count - 1))
				{
					if (MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel >= MonoSinglton<GameConfigMgr>.Instance.ChallengeDatas[CurMapIndex + 1].unlockLevel)
						CurMapIndex++;

				}
				ChooseMap(CurMapIndex);
			});
	}

	public void ChooseMap(int mapIndex)
	{
		AwardTips.SetActive(false);
		// Only the item whose position in the grid equals mapIndex is marked selected, so the grid
		// order must match the order of ChallengeDatas.
		var mapItems = MapGroup.GetComponentsInChildren<ChalllengeMapItem>();
		for (int i = 0; i < mapItems.Length; i++)
		{
			mapItems[i].setSelect((i == mapIndex));
			mapItems[i].CheckMap();
		}
		CurMapIndex = mapIndex;
		_challenge = MonoSinglton<GameConfigMgr>.Instance.ChallengeDatas[mapIndex];
		ChallengeIcon.sprite = _challenge.mapIcon;
		ChallengeName.text = _challenge.mapName;
		// Progress count for this map. Stages below it are drawn as won and the rest as locked,
		// and it is also the index of the stage to play next.
		int index = MonoSinglton<GameManager>.Instance.GetAdditionData().challengeResult[mapIndex];
		for (int i = 0; i < 6; i++)
		{
			Transform tf = ChallengeGroup.GetChild(i).transform;
			// Clears old listeners first, because ChooseMap runs again after each view and win and
			// would otherwise stack handlers.
			ChallengeGroup.GetChild(i).GetComponent<Button>().onClick.RemoveAllListeners();
			// Children 0 to 4 are stages and child 5 is the reward box. The box shows its closed
			// image while progress is 5 or less and its open image above that.
			if (i < 5)
			{
				tf.GetComponent<Image>().sprite = i < index ? WinBg : UnLockBg;
				tf.Find("Win").gameObject.SetActive(i < index);
				tf.Find("Lock").gameObject.SetActive(i >= index);
				tf.Find("Num").gameObject.GetComponentInChildren<Text>().text = string.Format("{0}", i + 1);
			}
			else
			{
				var boxImage = tf.Find("BoxImage");
				if (boxImage != null)
					boxImage.gameObject.GetComponent<Image>().sprite = index <= 5 ? _challenge.awardConfig.boxImage : _challenge.awardConfig.boxOpenImage;
			}
		}
		// Progress of 6 or more hides both markers. Progress of 5 keeps the marker for the box but
		// hides the tip button.
		PointIndex.gameObject.SetActive(index < 6);
		PointTips.gameObject.SetActive(index < 5);
		// A stage is still open. It is cached for BindChallenge, its button shows its tip, and the
		// box button shows the award text for two seconds, ignoring clicks while the text is up.
		if (index < 5)
		{
			_challengeItem = _challenge.ChallengeItems[index];
			ChallengeGroup.GetChild(index).GetComponent<Button>().onClick.AddListener(() =>
						{
							ChallengePop.SetActive(true);
							ChallengePop.GetComponentInChildren<Text>().text = _challenge.challengeTips[index];
						});
			ChallengeGroup.GetChild(5).GetComponent<Button>().onClick.AddListener(() =>
			{
				if (AwardTips.activeInHierarchy)
					return;
				AwardTips.SetActive(true);
				AwardTips.GetComponentInChildren<Text>().text = _challenge.awardConfig.awardDesc;
				Invoke("CloseTips", 2.0f);
			});
		
			PointIndex.SetParent(ChallengeGroup.GetChild(index).transform);
			PointIndex.anchoredPosition3D = Vector3.zero;
			PointTips.onClick.RemoveAllListeners();
			// The tip button is shown only when a tip exists at this stage index.
			if (_challenge.challengeTips == null || _challenge.challengeTips.Count <= index)
			{
				PointTips.gameObject.SetActive(false);
			}
			else
			{

				PointTips.gameObject.SetActive(true);
				PointTips.onClick.AddListener(() =>
					{
						Debug.Log("点击了提示");
						ChallengePop.SetActive(true);
						ChallengePop.GetComponentInChildren<Text>().text = _challenge.challengeTips[index];
					});
			}
			PointTips.transform.SetParent(ChallengeGroup.GetChild(index).transform);
			PointTips.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
		}
		else
		{
			// Progress above 5 leaves every stage button without a listener and skips the swap
			// refresh.
			if (index != 5)
				return;
			//领取奖励
			PointIndex.SetParent(ChallengeGroup.GetChild(5).transform);
			PointIndex.anchoredPosition3D = Vector3.zero;
			// The claim handler removes its own listener on the first click so the box cannot be
			// claimed twice. It then opens the reward screen with ChallengeWin as its callback.
			ChallengeGroup.GetChild(5).GetComponent<Button>().onClick.AddListener(() =>
			{
				var openBox = "open_box";
				Dictionary<string, object> openBoxparms = new Dictionary<string, object>();
				openBoxparms.Add("box_type", "challengeBox");
				openBoxparms.Add("box_source", "challenge");
				openBoxparms.Add("open_type", "free");
				Tea.onEvent(openBox, openBoxparms);
				ChallengeGroup.GetChild(5).GetComponent<Button>().onClick.RemoveAllListeners();
				MonoSinglton<UIMgr>.Instance.OpenUI<UI_Reward>("UI_Reward").ShowReward(_challenge.awardConfig, ChallengeWin);
			});
			return;
		}
		ui_ChallengeSwap.RefreshState();

	}

	private void CloseTips()
	{
		AwardTips.SetActive(false);
	}

	public override void OnDisview()
	{
		// Drops every listener in the stage row so handlers holding old challenge data do not stay
		// attached.
		foreach (var btn in ChallengeGroup.GetComponentsInChildren<Button>())
		{
			btn.onClick.RemoveAllListeners();
		}
		base.OnDisview();
	}

	public void Back()
	{
		// Leaves challenge mode: shows the main UI again, clears enemies, reloads the player's
		// equipment from the main screen, recalculates power and restarts scene-level battle
		// before closing this screen.
		MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main").HideUI(false);
		MonoSinglton<BattleManager>.Instance.EndBattleAndClearAllEnemy();
		var ui_main = MonoSinglton<UIMgr>.Instance.OpenUI<UI_Main>("UI_Main");
		MonoSinglton<BattleManager>.Instance.playerCtl.playerEquipGroup = ui_main.ui_Equipement.GetEquipGroup();
		MonoSinglton<BattleManager>.Instance.playerCtl.Status.RefreshPower();
		MonoSinglton<GameManager>.Instance.SetGameMode(GameManager.GameMode.SceneLevelMode);
		MonoSinglton<GameManager>.Instance.BeginSceneLevelBattle();

		MonoSinglton<BattleManager>.Instance.playerCtl.SwitchState<IdleState>();
		MonoSinglton<BackgroundManager>.Instance.SetNormalBg();
		MonoSinglton<UIMgr>.Instance.CloseUI(this.Identity);
	}
}
