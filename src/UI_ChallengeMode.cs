/*
 * Runs the challenge battle screen. The player arranges skills between a storage grid and the
 * equip slots, then fights the spawn set chosen by SetupChallenge. OnView rebuilds both areas from
 * scratch with fresh UI_ChallengeShortage and UI_ChallengeEquipment helpers. BeginBattle records
 * the equipped group indices and locks editing, and showResult reports the outcome, opens the win
 * or lose screen and logs an event. Each frame, Update refreshes the health text, hides the skill
 * tooltip after two seconds and re-enables the block button after a 0.4 second cooldown, which
 * onBlock needs before it can switch the player into BlockState.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_ChallengeMode : UIBase
{
	public UI_Skill uiSkillTemp;
	public UI_ChallengeShortage ui_Shortage;
	public UI_ChallengeEquipment ui_Equipement;


	public int[] skillIndexForGroup = new int[5];//挑战模式中,每种类型武功使用的栏位

	#region modeconfig
	[Header("装备布局")]
	public HorizontalLayoutGroup equipSkillGroup;
	public GridLayoutGroup storageSkillGroup;
	public Button BtnBack;
	public Button BtnBattle;

	public Text textHealth;

	public GameObject LockFrame;

	private bool inBattle = false;
	#endregion
	#region challenge
	private ChallengeData.ChallengeItem _challenge;
	[HideInInspector]
	public float attackPower = 1;
	[Header("武功细节显示")]
	public UI_SkillDetailDes pcSkillDetailDes;
	public UI_SkillDetailDes enSkillDetailDes;
	[Header("挑战敌人信息")]
	public UI_ChallengeEnemyInfo ui_challengeEnemyInfo;

	#endregion



	void Awake()
	{
		// Equip-row spacing is the width left after 510 units and 100 units of margin, split into
		// five gaps.
		float cellSize = (MonoSinglton<UIMgr>.Instance.canvasWidth - 510 - 100) / 5;
		equipSkillGroup.spacing = cellSize;
		// Below 712 units wide, storage cells shrink so six fit in the width minus 40. Otherwise
		// the cell size is kept and the width beyond 712 is split into six gaps, which is zero at
		// exactly 712.
		if (712f > MonoSinglton<UIMgr>.Instance.canvasWidth)
		{
			float skillSize = (MonoSinglton<UIMgr>.Instance.canvasWidth - 40) / 6;
			storageSkillGroup.cellSize = new Vector2(skillSize, skillSize);
			storageSkillGroup.spacing = new Vector2(3, 15);
		}
		else
		{
			float stoSpacing = (MonoSinglton<UIMgr>.Instance.canvasWidth - 612 - 100) / 6;
			storageSkillGroup.spacing = new Vector2(stoSpacing, 15);
		}
		BtnBack.onClick.AddListener(Back);
		BtnBattle.onClick.AddListener(() =>
			{
				// Ignored while a guide is running. Otherwise the button hides itself so a battle
				// cannot be started twice.
				if (MonoSinglton<GuideManager>.Instance.inGuide)
					return;
				ui_challengeEnemyInfo.HideInfo();
				BtnBattle.gameObject.SetActive(false);
				BeginBattle();
				inBattle = true;
			});

		BlockButton.onClick.AddListener(onBlock);
	}

	public override void OnView()
	{
		base.OnView();
		// Each view starts out of battle, with editing unlocked and the main UI hidden.
		inBattle = false;

		LockFrame.SetActive(false);
		MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main").HideUI(true);
		//清除掉原有的武功
		if (equipSkillGroup.transform.GetComponentsInChildren<UI_Skill>().Length != 0)
		{
			foreach (UI_Skill item in equipSkillGroup.transform.GetComponentsInChildren<UI_Skill>())
			{
				Object.Destroy(item.gameObject);
			}
		}
		if (storageSkillGroup.transform.GetComponentsInChildren<UI_Skill>().Length != 0)
		{
			foreach (UI_Skill item in storageSkillGroup.transform.GetComponentsInChildren<UI_Skill>())
			{
				Object.Destroy(item.gameObject);
			}
		}
		// New helper objects replace the old ones so their slot dictionaries start empty. The old
		// skill objects are destroyed just above.
		ui_Shortage = new UI_ChallengeShortage { content = storageSkillGroup, HostUI = this };
		ui_Shortage.SetupShortage();

		ui_Equipement = new UI_ChallengeEquipment { content = equipSkillGroup };
		ui_Equipement.SetupEquip();

		//更换战斗状态
		MonoSinglton<BattleManager>.Instance.ChangeChallengeSkill();
		HideSkillDetail();
		BlockMask.gameObject.SetActive(false);
	}

	public override void OnDisview()
	{
		LockFrame.SetActive(false);
		BtnBattle.gameObject.SetActive(true);
		base.OnDisview();
	}

	/// <summary>
	/// 配置挑战模式
	/// </summary>
	/// <param name="item"></param>
	public void SetupChallenge(ChallengeData.ChallengeItem item)
	{
		// Must run before BeginBattle, which reads the spawn id from this stored item. The danger
		// degree also sets attackPower and feeds the enemy info panel.
		_challenge = item;

		attackPower = _challenge.dangerDegree;
		var spawnData = MonoSinglton<GameConfigMgr>.Instance.FindSpawnData(item.challengeSpawnId);
		ui_challengeEnemyInfo.InitChallengeEnemyInfo(spawnData,item.dangerDegree);
	}

	public void BeginBattle()
	{
		// Copies each equipped slot's group index into skillIndexForGroup. Empty slots keep
		// whatever value they held from an earlier battle.
		for (int i = 0; i < ui_Equipement.SlotCount; i++)
		{
			if (ui_Equipement.equipSkills.ContainsKey(i))
				skillIndexForGroup[i] = ui_Equipement.equipSkills[i].groupIndex;
		}
		LockFrame.SetActive(true);
		LockFrame.GetComponent<Button>().onClick.RemoveAllListeners();
		// While fighting, the lock frame covers the skill areas, and clicking it only shows a
		// message.
		LockFrame.GetComponent<Button>().onClick.AddListener(() =>
			{

				Utils.ShowSignPopups2("挑战模式战斗中无法修改武功配置");
			});
		MonoSinglton<GameManager>.Instance.BeginChallengeBattle(_challenge.challengeSpawnId);
		BlockMask.gameObject.SetActive(true);
	}

	public void Back()
	{
		if (MonoSinglton<GuideManager>.Instance.inGuide)
			return;
		// Leaving during battle pauses the fight and opens the lose screen, whose callback closes
		// this screen. Outside battle, the map screen is reopened instead.
		if (inBattle)
		{
			MonoSinglton<GameManager>.Instance.PauseBattle();
			MonoSinglton<UIMgr>.Instance.OpenUI<UI_ChallengeLose>("UI_ChallengeLose").SetCB(() =>
				{
					MonoSinglton<UIMgr>.Instance.CloseUI(this.Identity);

				});
		}
		else
		{
			MonoSinglton<UIMgr>.Instance.OpenUI<UI_ChallengeManager>("UI_ChallengeManager");
			MonoSinglton<UIMgr>.Instance.CloseUI(this.Identity);
		}
	}

	public void showResult(bool win)
	{
		// Takes the map index from UI_ChallengeManager and the stage index from the current item.
		BlockHelper.setChallengeInfo(MonoSinglton<UIMgr>.Instance.FindUI<UI_ChallengeManager>("").CurMapIndex,_challenge.challengeIndex);

		Debug.Log(string.Format("iswin  {0}", win));
		// Win or lose, the result screen opens after 1.5 seconds and closes this screen through
		// its callback. The back and battle buttons are restored right away.
		if (win)
		{
			MonoSinglton<DailyMissionManager>.Instance.UpdateMissionCounter(DailyMissionType.PassChanllengeLevel);
			MonoSinglton<TimerManager>.Instance.ApplyTimer(1.5f, () =>
			{
				inBattle = false;
				MonoSinglton<UIMgr>.Instance.OpenUI<UI_ChallengeWin>("UI_ChallengeWin").ShowResult(_challenge.blueprintConfig, _challenge.ironCount,()=>{
						MonoSinglton<UIMgr>.Instance.CloseUI(this.Identity);
				});
			}, true);
		}
		else
		{
			MonoSinglton<TimerManager>.Instance.ApplyTimer(1.5f, () =>
					{
						MonoSinglton<UIMgr>.Instance.OpenUI<UI_ChallengeLose>("UI_ChallengeLose").SetCB(() =>
						{
							MonoSinglton<UIMgr>.Instance.CloseUI(this.Identity);
						});
					}, true);
		}
		BtnBack.gameObject.SetActive(true);
		BtnBattle.gameObject.SetActive(true);
		var eventName = "challage_finish";
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("stage_level", MonoSinglton<UIMgr>.Instance.FindUI<UI_ChallengeManager>("").CurMapIndex);
		param.Add("challage_level", _challenge.challengeIndex);
		param.Add("challage_result", win);
		Tea.onEvent(eventName, param);
	}

	public void UpdateStatus()
	{
		double health = MonoSinglton<BattleManager>.Instance.playerCtl.Status.GetHealth();

		// Health above 10000 is shortened with a unit suffix. The unitIndex from FormatNumber is
		// reduced by one before it indexes moneyUnit, and a negative value shows no suffix.
		if (health > 10000)
		{
			int unitIndex = 0;
			double number = Utils.FormatNumber(health, ref unitIndex);
			unitIndex -= 1;
			string unit = unitIndex >= 0 ? MonoSinglton<GameConfigMgr>.Instance.gameConfig.moneyUnit[unitIndex] : "";
			textHealth.text = "血量: " + Utils.RoundNumberString(number) + unit;
		}
		else
		{
			textHealth.text = "血量: " + Utils.GetNumberString(health);
		}
	}

	#region 装备更换
	/// <summary>
	/// Plays the highlight for a slot: the effect at the skill's group type index, or effect 0 for
	/// an empty slot, moved to the slot at z -10. Toggling it off then on restarts it. Slot indices
	/// at or past SlotCount are ignored.
	/// </summary>
	public void SetCurrentUseEquip(int slotIndex)
	{
		UI_Skill skill = null;
		if (slotIndex >= ui_Equipement.SlotCount)
			return;
		if (ui_Equipement.equipSkills.ContainsKey(slotIndex))
			skill = ui_Equipement.equipSkills[slotIndex];
		if (skill == null)
		{
			var slotRect = ui_Equipement.equipSlots[slotIndex];
			UsingSlotEffects[0].transform.position = new Vector3(slotRect.position.x, slotRect.position.y, -10);
			UsingSlotEffects[0].gameObject.SetActive(false);
			UsingSlotEffects[0].gameObject.SetActive(true);
		}
		else
		{
			int type = (int)skill.groupType;
			var slotRect = ui_Equipement.equipSlots[slotIndex];
			UsingSlotEffects[type].transform.position = new Vector3(slotRect.position.x, slotRect.position.y, -10);
			UsingSlotEffects[type].gameObject.SetActive(false);
			UsingSlotEffects[type].gameObject.SetActive(true);
		}
		playingEquipEffect = true;
	}
	#endregion
	#region 技能细节显示
	public void ShowSkillDetail(string name, int star, double atk, double hp, string effect, RectTransform rect, int toward = 0)
	{
		pcSkillDetailDes.rect.position = rect.position;

		// Offsets the tooltip from the slot: toward 0 moves it 125 up, 1 also shifts it 80 right,
		// and 2 shifts it 80 left. Any other value leaves it on the slot.
		if (toward == 0)
		{
			pcSkillDetailDes.rect.anchoredPosition += new Vector2(0, 125);
		}
		else if (toward == 1)
		{
			pcSkillDetailDes.rect.anchoredPosition += new Vector2(80, 125);

		}
		else if (toward == 2)
		{
			pcSkillDetailDes.rect.anchoredPosition += new Vector2(-80, 125);

		}
		pcSkillDetailDes.SetBg(toward);
		pcSkillDetailDes.Show();
		pcSkillDetailDes.SetInfo(name, star, atk, hp, effect);
		// Update hides the tooltip once two seconds of real time have passed from this point, so
		// it still closes while the game is paused.
		_showSkillDetailTime = Time.realtimeSinceStartup;
		inShowSkillDetail = true;
	}

	public void HideSkillDetail()
	{
		inShowSkillDetail = false;
		if (pcSkillDetailDes.gameObject.activeSelf)
			pcSkillDetailDes.Hide();
	}

	#endregion
	[Header("格挡面板")]
	public RectTransform BlockMask;

	[Header("格挡按钮")]
	public Button BlockButton;
	void Update()
	{
		UpdateStatus();
		if (inShowSkillDetail)
		{
			if (Time.realtimeSinceStartup - _showSkillDetailTime >= 2)
				HideSkillDetail();
		}

		CheckBlockCD();
	}

	[Header("使用中技能特效")]
	public RectTransform[] UsingSlotEffects;

	private bool playingEquipEffect;

	private float _showSkillDetailTime;

	private bool inShowSkillDetail;

	/// <summary>
	/// Starts false. CheckBlockCD sets it true once 0.4 seconds of real time have passed since
	/// _lastBlockTime, which is 0 until the first block.
	/// </summary>
	public bool canClickBlock { get; set; }
	private float _lastBlockTime;
	void CheckBlockCD()
	{
		if (canClickBlock)
			return;
		if (Time.realtimeSinceStartup - _lastBlockTime >= 0.4f)
		{
			canClickBlock = true;
		}
	}

	void onBlock()
	{
		if (!canClickBlock)
			return;
		// The time is stamped even when no block follows, but canClickBlock stays true then, so no
		// cooldown starts.
		_lastBlockTime = Time.realtimeSinceStartup;
		// A block is tried only while a judged battle is running and its BattleTarget is false.
		if (MonoSinglton<BattleManager>.Instance.curJudgeBattle != null && MonoSinglton<BattleManager>.Instance.curJudgeBattle.BattleTarget == false)
		{
			// From idle or moving, this starts a block. From a block that just succeeded, it
			// chains another. In both cases the button goes on cooldown and the block count is
			// updated.
			if (MonoSinglton<BattleManager>.Instance.playerCtl.CurState == "IdleState" || MonoSinglton<BattleManager>.Instance.playerCtl.CurState == "ToghterMoveState")
			{
				MonoSinglton<BattleManager>.Instance.playerCtl.SwitchState<BlockState>();
				canClickBlock = false;
				BlockHelper.UpdateBlockCount();
			}
			else if (MonoSinglton<BattleManager>.Instance.playerCtl.CurState == "BlockState" && MonoSinglton<BattleManager>.Instance.playerCtl.blockingSucceedFlag == true)
			{
				Debug.Log("连续格挡");
				//连续格挡
				MonoSinglton<BattleManager>.Instance.playerCtl.SwitchState<BlockState>();
				canClickBlock = false;
				BlockHelper.UpdateBlockCount();
			}
		}
	}
}
