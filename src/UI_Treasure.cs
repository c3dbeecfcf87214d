using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 商店
/// Lists the boxes of the shop (every TreasureInfo under the screen, e.g. the 50-yuanbao ad box,
/// the free box and the 至尊 box) and the free equipment of the day. A box is opened with an ad or
/// for yuanbao, as its TreasureData says; a yuanbao box pays awardCount yuanbao, the others
/// open UI_Reward with their AwardConfig.
/// </summary>
public class UI_Treasure : UIBase
{
    public Button Back;

    [Header("元宝数量")]
    public Text CoinNum;

    [Header("免费装备")]
    public GameObject FreeEquipPart;
    public Transform FreeEquipGroup;
    [Header("免费装备模版")]
    public UI_Reward_Treasure FreeEquipTemplate;

    private TreasureInfo[] treasureInfos;
    private List<UI_Reward_Treasure> freeEquips = new List<UI_Reward_Treasure>();
    private float nextRefreshTime;

    private void Awake()
    {
        Back.onClick.AddListener(OnBack);
        treasureInfos = GetComponentsInChildren<TreasureInfo>(true);
        foreach (var info in treasureInfos)
        {
            var treasureInfo = info;
            treasureInfo.btnBuy.onClick.AddListener(() =>
            {
                OnBuy(treasureInfo);
            });
        }
        FreeEquipTemplate.gameObject.SetActive(false);
    }

    /// <summary>
    /// Battle stays paused while the shop is open and resumes on close.
    /// </summary>
    public override void OnView()
    {
        base.OnView();
        MonoSinglton<GameManager>.Instance.PauseBattle();
        RefreshCoin();
        RefreshBoxes();
        OnFreeChanged();
    }

    public override void OnDisview()
    {
        base.OnDisview();
        MonoSinglton<GameManager>.Instance.ResumeBattle();
    }

    private void OnBack()
    {
        MonoSinglton<UIMgr>.Instance.CloseUI(Identity, false);
    }

    private void Update()
    {
        // The waits are shown in whole seconds, so once a second is enough.
        if (Time.realtimeSinceStartup < nextRefreshTime) return;
        nextRefreshTime = Time.realtimeSinceStartup + 1f;
        RefreshBoxes();
    }

    private void RefreshCoin()
    {
        CoinNum.text = string.Format("{0}", MonoSinglton<GameManager>.Instance.GetPlayerData().GetCoin());
    }

    private void RefreshBoxes()
    {
        foreach (var info in treasureInfos)
        {
            info.Refresh();
        }
    }

    private void OnBuy(TreasureInfo info)
    {
        TreasureData data = info.treasureData;
        if (info.IsCostOpen())
        {
            if (!MonoSinglton<GameManager>.Instance.CostCoin(data.costCount, "treasure"))
            {
                UI_Tips.ShowTips("元宝不足");
                return;
            }
            RefreshCoin();
            OpenBox(info);
            return;
        }
        if (!info.CanWatchAD())
        {
            return;
        }
        if (!GDTAD.couldShow())
        {
            UI_Tips.ShowTips("广告正在准备中，请稍后...");
            return;
        }
        // Only one ad callback is held at a time; a skipped ad opens nothing and counts nothing.
        GDTAD.ADFinishCallBack = (bool adComplete) =>
        {
            if (!adComplete)
            {
                return;
            }
            CountOpen(info);
            OpenBox(info);
        };
        GDTAD.ShowReward("treasure_" + data.boxId);
    }

    /// <summary>
    /// Counts one ad open. An ad box starts its wait now; a watch-then-cost box starts
    /// its interval at the first ad, and GameManager.ResetBox gives the ads back when it ends.
    /// </summary>
    private void CountOpen(TreasureInfo info)
    {
        TreasureData data = info.treasureData;
        GameManager.PlayerSaveData playerData = MonoSinglton<GameManager>.Instance.GetPlayerData();
        playerData.BoxAdCount[data.boxId]++;
        if (data.awardMethod != TreasureData.AwardType.WATCHTHENCOST || playerData.ADIntervalTime[data.boxId] == "0")
        {
            playerData.ADIntervalTime[data.boxId] = UnbiasedTime.Instance.Now().ToBinary().ToString();
        }
        MonoSinglton<GameManager>.Instance.Save();
    }

    private void OpenBox(TreasureInfo info)
    {
        TreasureData data = info.treasureData;
        if (!string.IsNullOrEmpty(data.soundName))
        {
            MonoSinglton<SoundMgr>.Instance.PlaySound(data.soundName);
        }
        if (data.earnGem)
        {
            MonoSinglton<DailyMissionManager>.Instance.UpdateMissionCounter(DailyMissionType.GainFreeCoin);
            MonoSinglton<GameManager>.Instance.GainCoin(data.awardCount, "treasure");
            MonoSinglton<GameManager>.Instance.ShowCoinAddEffect(info.transform.position, CoinNum.transform, transform, RefreshCoin);
        }
        else if (info.awardConfig == null)
        {
            Debug.LogError("宝箱没有奖励配置 = " + data.boxId);
        }
        else
        {
            bool isMaxBox = data.awardMethod == TreasureData.AwardType.COSTGEM || data.awardMethod == TreasureData.AwardType.WATCHTHENCOST;
            MonoSinglton<DailyMissionManager>.Instance.UpdateMissionCounter(isMaxBox ? DailyMissionType.GainMaxBox : DailyMissionType.GainFreeBox);
            var ui_Reward = MonoSinglton<UIMgr>.Instance.OpenUI<UI_Reward>("UI_Reward");
            ui_Reward.transform.SetAsLastSibling();
            ui_Reward.ShowReward(info.awardConfig, RefreshBoxes);
        }
        RefreshBoxes();
    }

    /// <summary>
    /// 刷新免费装备
    /// One slot per entry of treasureFreeEquip, shown once the player has passed
    /// freeEquipUnlockLevel. The slots share the row: widths below the template's 260 shrink them.
    /// </summary>
    public void OnFreeChanged()
    {
        List<string> freeEquip = MonoSinglton<GameManager>.Instance.GetAdditionData().treasureFreeEquip;
        bool isUnlock = MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel >= MonoSinglton<GameConfigMgr>.Instance.gameConfig.freeEquipUnlockLevel;
        FreeEquipPart.SetActive(isUnlock && freeEquip.Count > 0);
        if (!FreeEquipPart.activeSelf) return;

        while (freeEquips.Count < freeEquip.Count)
        {
            var slot = Instantiate(FreeEquipTemplate.gameObject, FreeEquipGroup).GetComponent<UI_Reward_Treasure>();
            freeEquips.Add(slot);
        }
        // 40 padding on each side and 20 between slots, as the reward grid lays out its cards.
        float width = Math.Min(260f, (MonoSinglton<UIMgr>.Instance.canvasWidth - 80f - 20f * (freeEquip.Count - 1)) / freeEquip.Count);
        for (int i = 0; i < freeEquips.Count; i++)
        {
            freeEquips[i].gameObject.SetActive(i < freeEquip.Count);
            if (i < freeEquip.Count)
            {
                freeEquips[i].index = i;
                freeEquips[i].UpdateUI(width);
            }
        }
    }
}
