using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 商店中的一个宝箱
/// Shows one TreasureData and works out whether it can be opened now. Its counters live in the
/// player save under the box's boxId: BoxAdCount is how many ads were watched, ADIntervalTime when
/// the current wait began ("0" for none); GameManager.ResetBox clears them. The buy button is wired
/// by UI_Treasure.
/// </summary>
public class TreasureInfo : MonoBehaviour
{
    [Header("宝箱配置")]
    public TreasureData treasureData;
    [Header("宝箱奖励(元宝广告不用)")]
    public AwardConfig awardConfig;

    public Text titleText;
    public Text descText;
    public Image icon;
    [Header("状态(花费/冷却/次数)")]
    public Text stateText;
    public Button btnBuy;
    public GameObject redPoint;

    private GameManager.PlayerSaveData playerData
    {
        get { return MonoSinglton<GameManager>.Instance.GetPlayerData(); }
    }

    /// <summary>
    /// Ads left before the count runs out (for the day, or for the interval of a watch-then-cost
    /// box).
    /// </summary>
    public int GetRestCount()
    {
        return treasureData.adCount - playerData.BoxAdCount[treasureData.boxId];
    }

    /// <summary>
    /// Seconds left of the wait, clamped to [0, intervalTime]; under 0.5 counts as ready, as the
    /// red point on the main screen does.
    /// </summary>
    public float GetRestTime()
    {
        DateTime now = UnbiasedTime.Instance.Now();
        DateTime beginTime = DateTime.FromBinary(long.Parse(playerData.ADIntervalTime[treasureData.boxId]));
        return Mathf.Clamp(treasureData.intervalTime - (float)(now - beginTime).TotalSeconds, 0, treasureData.intervalTime);
    }

    /// <summary>
    /// Whether the next open is paid with yuanbao rather than with an ad.
    /// </summary>
    public bool IsCostOpen()
    {
        switch (treasureData.awardMethod)
        {
            case TreasureData.AwardType.COSTGEM:
                return true;
            case TreasureData.AwardType.WATCHTHENCOST:
                return GetRestCount() <= 0;
            default:
                return false;
        }
    }

    /// <summary>
    /// Whether the box can be opened now with an ad: one is left and no wait is running.
    /// </summary>
    public bool CanWatchAD()
    {
        switch (treasureData.awardMethod)
        {
            case TreasureData.AwardType.WATCHAD:
                return GetRestCount() > 0 && GetRestTime() < 0.5f;
            case TreasureData.AwardType.WATCHTHENCOST:
                return GetRestCount() > 0;
            default:
                return false;
        }
    }

    public void Refresh()
    {
        titleText.text = treasureData.title;
        descText.text = treasureData.desc;
        icon.sprite = treasureData.iconPath;

        bool canWatchAD = CanWatchAD();
        redPoint.SetActive(canWatchAD);
        if (IsCostOpen())
        {
            stateText.text = string.Format("{0}元宝", treasureData.costCount);
            btnBuy.interactable = true;
        }
        else if (canWatchAD)
        {
            stateText.text = string.Format("观看广告({0}/{1})", GetRestCount(), treasureData.adCount);
            btnBuy.interactable = true;
        }
        else if (GetRestCount() <= 0)
        {
            stateText.text = "今日次数已用完";
            btnBuy.interactable = false;
        }
        else
        {
            stateText.text = Utils.GetTimeString(GetRestTime());
            btnBuy.interactable = false;
        }
    }
}
