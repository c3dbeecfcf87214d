/*
 * Parses the daily mission table into configs keyed by mission type, each holding the completion
 * count a mission needs and the activity reward it grants.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 每日任务表
/// </summary>
public class DailyMissionTable : CSVTable
{
    /// <summary>
    /// 每日任务活动配置
    /// </summary>
    public Dictionary<DailyMissionType, DailyMissionConfig> dailyMissionConfigs =
        new Dictionary<DailyMissionType, DailyMissionConfig>();

    public override void LoadTable(string[] tableLines)
    {
        base.LoadTable(tableLines);
        for (int i = 1; i < tableLines.Length; i++)
        {
            string[] lineStr = tableLines[i].Split(',');
            // Parsing stops at the first row with one field or fewer, and any later rows are
            // dropped.
            if (lineStr.Length <= 1)
                return;
            DailyMissionConfig config = new DailyMissionConfig();
            // Column 1 must exactly match a DailyMissionType name, or Enum.Parse throws.
            config.dailyMissionType = (DailyMissionType) Enum.Parse(typeof(DailyMissionType), lineStr[1]);
            config.completeCount = int.Parse(lineStr[2]);
            config.activeReward = int.Parse(lineStr[3]);
            // Each mission type may appear only once; a repeat makes Add throw.
            dailyMissionConfigs.Add(config.dailyMissionType,config);
        }
    }
    
    public class DailyMissionConfig
    {
        public DailyMissionType dailyMissionType;
        public int completeCount;
        public int activeReward;
    }
}
