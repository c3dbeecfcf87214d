/*
 * Shows the daily sign-in reward panel: while it is open the battle is paused, claimed days are
 * marked and the coin total is shown. The day index and the canGetSignReward flag live on the
 * player data and are shared by both buttons. A normal claim grants the current day's configured
 * reward. The double claim first shows a rewarded ad and, only if it completes, grants twice the
 * amount. Either path advances the day, wrapping to zero after the last configured reward, then
 * closes the panel; for coin rewards it closes after the coin fly effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class UI_SignIn : UIBase
{
	public Button getButton;

	public Button doubleGetButton;

	public Text CoinNum;

	[Header("装备背景")]
	public Sprite[] EquipBgSprites;

	/// <summary>
	/// OnView pairs entry i with rewardInfos[i], so this list must not be longer than rewardInfos.
	/// </summary>
	public List<UI_DayItem> dayItems = new List<UI_DayItem>();

	private void Start()
	{
		this.getButton.onClick.AddListener(new UnityAction(this.onGet));
		this.doubleGetButton.onClick.AddListener(new UnityAction(this.onDoubleGet));
	}

	public override void OnView()
	{
		base.OnView();
		MonoSinglton<GameManager>.Instance.PauseBattle();
		this.CoinNum.text = string.Format("{0}", MonoSinglton<GameManager>.Instance.GetPlayerData().GetCoin());
		for (int i = 0; i < this.dayItems.Count; i++)
		{
			this.dayItems[i].SetDayItem(this, MonoSinglton<GameConfigMgr>.Instance.gameConfig.rewardInfos[i]);
		}
		// Days before getSignRewardDay show as claimed; for example, day index 3 marks items 0 to
		// 2.
		for (int j = 0; j < MonoSinglton<GameManager>.Instance.GetPlayerData().getSignRewardDay; j++)
		{
			this.dayItems[j].SetGet();
		}
	}

	public override void OnDisview()
	{
		base.OnDisview();
		MonoSinglton<GameManager>.Instance.ResumeBattle();
	}

	/// <summary>
	/// Also clears canGetSignReward. Returns 0 when the day index is past the configured rewards;
	/// otherwise returns the current day's rewardCount, read before the caller advances the day.
	/// Callers use it only for coin rewards.
	/// </summary>
	private ulong GetRewardCoin()
	{
		MonoSinglton<GameManager>.Instance.GetPlayerData().canGetSignReward = false;
		if (MonoSinglton<GameManager>.Instance.GetPlayerData().getSignRewardDay >= MonoSinglton<GameConfigMgr>.Instance.gameConfig.rewardInfos.Count)
		{
			return 0UL;
		}
		Debug.Log("Get Sign Reward Day = " + MonoSinglton<GameManager>.Instance.GetPlayerData().getSignRewardDay);
		return (ulong)((long)MonoSinglton<GameConfigMgr>.Instance.gameConfig.rewardInfos[MonoSinglton<GameManager>.Instance.GetPlayerData().getSignRewardDay].rewardCount);
	}

	private void onGet()
	{
		// The flag is cleared before anything is granted, so a second press only closes the panel.
		if (MonoSinglton<GameManager>.Instance.GetPlayerData().canGetSignReward)
		{
			MonoSinglton<GameManager>.Instance.GetPlayerData().canGetSignReward = false;
			ulong coins = this.GetRewardCoin();
			// The day is marked and saved before the increment, because the reward lookup and the
			// coin effect's start position use the old index. For example, with 7 rewards,
			// claiming day 6 pays rewardInfos[6] and resets the counter to 0.
			this.dayItems[MonoSinglton<GameManager>.Instance.GetPlayerData().getSignRewardDay].SetGet();
			int getSignRewardDay = MonoSinglton<GameManager>.Instance.GetPlayerData().getSignRewardDay;
			MonoSinglton<GameManager>.Instance.GetPlayerData().getSignRewardDay++;
			if (MonoSinglton<GameManager>.Instance.GetPlayerData().getSignRewardDay >= MonoSinglton<GameConfigMgr>.Instance.gameConfig.rewardInfos.Count)
			{
				MonoSinglton<GameManager>.Instance.GetPlayerData().getSignRewardDay = 0;
			}
			SignInData signInData = MonoSinglton<GameConfigMgr>.Instance.gameConfig.rewardInfos[getSignRewardDay];
			if (signInData.signInType == SignInData.SignInType.Coin)
			{
				MonoSinglton<GameManager>.Instance.GainCoin(coins, "signin");
				MonoSinglton<GameManager>.Instance.ShowCoinAddEffect(this.dayItems[getSignRewardDay].transform.position, this.CoinNum.transform, base.transform, delegate
				{
					this.CoinNum.text = string.Format("{0}", MonoSinglton<GameManager>.Instance.GetPlayerData().GetCoin());
					MonoSinglton<TimerManager>.Instance.ApplyTimer(1f, delegate
					{
						MonoSinglton<UIMgr>.Instance.CloseUI(this.Identity, false);
					}, true);
				}, false, 10);
				return;
			}
			if (signInData.signInType == SignInData.SignInType.SkillMat)
			{
				MonoSinglton<GameManager>.Instance.GetSkillGroup(signInData.groupType).GainMat(signInData.groupIndex - 1, signInData.rewardCount);
				MonoSinglton<UIMgr>.Instance.CloseUI(this.Identity, false);
				return;
			}
			if (signInData.signInType == SignInData.SignInType.Equipment)
			{
				// Each unit is granted as its own PlayerEquipment with count 1.
				for (int i = 0; i < signInData.rewardCount; i++)
				{
					MonoSinglton<GameManager>.Instance.GainEquipment(new PlayerEquipment(signInData.equipmentIdentity, signInData.qualityLevel, 1), false);
				}
				MonoSinglton<UIMgr>.Instance.CloseUI(this.Identity, false);
				return;
			}
		}
		else
		{
			MonoSinglton<UIMgr>.Instance.CloseUI(this.Identity, false);
		}
	}

	/// <summary>
	/// If no ad can be shown, a tip appears and the claim stays open. The grant runs inside the ad
	/// callback with coins, materials and equipment count doubled. An ad that does not complete
	/// leaves the flag and the day unchanged.
	/// </summary>
	private void onDoubleGet()
	{
		if (MonoSinglton<GameManager>.Instance.GetPlayerData().canGetSignReward)
		{
			if (!GDTAD.couldShow())
			{
				UI_Tips.ShowTips("", 0, 1.5f, false);
				return;
			}
			GDTAD.ADFinishCallBack = new Action<bool>(delegate(bool adComplete)
			{
				if (!adComplete)
				{
					return;
				}
				MonoSinglton<GameManager>.Instance.GetPlayerData().canGetSignReward = false;
				ulong coins = this.GetRewardCoin();
				this.dayItems[MonoSinglton<GameManager>.Instance.GetPlayerData().getSignRewardDay].SetGet();
				int getSignRewardDay = MonoSinglton<GameManager>.Instance.GetPlayerData().getSignRewardDay;
				MonoSinglton<GameManager>.Instance.GetPlayerData().getSignRewardDay++;
				if (MonoSinglton<GameManager>.Instance.GetPlayerData().getSignRewardDay >= MonoSinglton<GameConfigMgr>.Instance.gameConfig.rewardInfos.Count)
				{
					MonoSinglton<GameManager>.Instance.GetPlayerData().getSignRewardDay = 0;
				}
				SignInData signInData = MonoSinglton<GameConfigMgr>.Instance.gameConfig.rewardInfos[getSignRewardDay];
				if (signInData.signInType == SignInData.SignInType.Coin)
				{
					MonoSinglton<GameManager>.Instance.GainCoin(2UL * coins, "signinad");
					MonoSinglton<GameManager>.Instance.ShowCoinAddEffect(this.dayItems[getSignRewardDay].transform.position, this.CoinNum.transform, base.transform, delegate
					{
						this.CoinNum.text = string.Format("{0}", MonoSinglton<GameManager>.Instance.GetPlayerData().GetCoin());
						MonoSinglton<TimerManager>.Instance.ApplyTimer(1f, delegate
						{
							MonoSinglton<UIMgr>.Instance.CloseUI(this.Identity, false);
						}, true);
					}, false, 10);
					return;
				}
				if (signInData.signInType == SignInData.SignInType.SkillMat)
				{
					MonoSinglton<GameManager>.Instance.GetSkillGroup(signInData.groupType).GainMat(signInData.groupIndex - 1, 2 * signInData.rewardCount);
					MonoSinglton<UIMgr>.Instance.CloseUI(this.Identity, false);
					return;
				}
				if (signInData.signInType == SignInData.SignInType.Equipment)
				{
					for (int i = 0; i < 2 * signInData.rewardCount; i++)
					{
						MonoSinglton<GameManager>.Instance.GainEquipment(new PlayerEquipment(signInData.equipmentIdentity, signInData.qualityLevel, 1), false);
					}
					MonoSinglton<UIMgr>.Instance.CloseUI(this.Identity, false);
				}
			});
			GDTAD.ShowReward("signin");
			return;
		}
		MonoSinglton<UIMgr>.Instance.CloseUI(this.Identity, false);
	}
}
