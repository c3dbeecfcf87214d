/*
 * Parses a comma-separated reward table into a list of entries, each pairing a reward kind (Coin
 * or Iron) with an amount. Row 0 is skipped as the header; column 1 names the kind and column 2
 * holds the count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 领取活跃奖励表
/// </summary>
public class ActiveRewardTable : CSVTable
{
    /// <summary>
    /// 活跃奖励列表
    /// </summary>
    public List<ActiveReward> activeRewards = new List<ActiveReward>();

    public override void LoadTable(string[] tableLines)
    {
        base.LoadTable(tableLines);
        for (int i = 1; i < tableLines.Length; i++)
        {
            string[] lineStr = tableLines[i].Split(',');
            // Parsing stops at the first row with one field or fewer, such as a trailing blank
            // line, so no rows after it are read.
            if (lineStr.Length <= 1)
                return;
            ActiveReward reward = new ActiveReward();
            // Enum.Parse throws unless the text is exactly a RewardType name.
            reward.rewardType = (ActiveReward.RewardType) Enum.Parse(typeof(ActiveReward.RewardType), lineStr[1]);
            reward.count = int.Parse(lineStr[2]);
            activeRewards.Add(reward);
        }
    }
    
    public class ActiveReward
    {
        public enum RewardType
        {
            Coin,
            Iron
        }
        public ActiveReward.RewardType rewardType;
        public int count;
    }
}
