/*
 * Holds challenge-mode settings: idle duration tiers, blueprint drop rules, and per-map entries
 * whose stage lists are CSV assets. ChallengeData carries the same map fields plus an index and a
 * parsed stage list. Its LoadTable runs a stage CSV through the nested ChallengeTable and replaces
 * ChallengeItems with the rows it parses.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu]
public class ChallengeAsset : ScriptableObject
{
    [Header("挂机时间档位")]
    public float[] SwapDurationSet;
    [Header("挂机图纸掉落配置")]
    public List<BlueprintDrop> blueprintDrops;
    [Header("挑战关卡数据配置")]
    public List<ChallengeCsv> challengeSet;
    public int dangerChangeLevel = 5;
    
    [Serializable]
    public class ChallengeCsv
    {
        [Header("地图名称")]
        public string mapName;
        [Header("解锁地图等级")]
        public int unlockLevel;
        [Header("通关宝箱配置")]
        public AwardConfig awardId;
        [Header("地图Icon")]
        public Sprite mapIcon;
        [Header("大地图Icon")]
        public Sprite mapBigIcon;
        [Header("关卡配置")]
        public TextAsset challengeItems;
        [Header("关卡提示")]
        public List<string> chalengeTips;
        [Header("铁块产出(每小时)")]
        public int IronMatPerHour;
    }

    /// <summary>
    /// One drop rule: an overall chance that a blueprint drops, a per-quality breakdown, and the
    /// map and stage indices it unlocks at, both defaulting to 1.
    /// </summary>
    [Serializable]
    public class BlueprintDrop
    {
        [Header("图纸掉落概率配置")]
        public float dropRate;
        [Header("掉落配置")]
        public List<DropDetailInfo> dropInfos;
        [Header("解锁大地图索引")]
        public int unlockMapindex = 1;
        [Header("解锁小关卡索引")]
        public int unlockLevelIndex = 1;
    }
    /// <summary>
    /// Gives the drop chance for blueprints of one quality within a rule.
    /// </summary>
    [Serializable]
    public class DropDetailInfo
    {
        [Header("掉落的品级")]
        public QualityLevel qualityLevel;
        [Header("该品级图纸的掉落概率")]
        public float DropRate;
    }

}

public class ChallengeData{
    [Header("地图索引")]
    public int mapIndex;
    [Header("地图名称")]
    public string mapName;
    [Header("解锁地图等级")]
    public int unlockLevel;
    [Header("通关宝箱配置")]
    public AwardConfig awardConfig;
    [Header("地图Icon")]
    public Sprite mapIcon;
    [Header("大地图Icon")]
    public Sprite mapBigIcon;
    [Header("关卡配置")]
    public List<ChallengeItem> ChallengeItems;
    [Header("关卡提示")]
    public List<string> challengeTips;

    /// <summary>
    /// Only ChallengeItems is replaced; the map name, icons, tips and other fields are left as they
    /// were.
    /// </summary>
    public void LoadTable(TextAsset asset)
    {
        var table = new ChallengeTable(); 
        Singlton<CSVTableManager>.Instance.LoadTableDirectly(asset.text,table);
        ChallengeItems = table.ChallengeItems;
    } 

    [Serializable]
    public class ChallengeItem
    {
        [Header("关卡索引")]
        public int challengeIndex;
        [Header("关卡出怪配置")]
        public string challengeSpawnId;
        [Header("掉落图纸配置")]
        public string blueprintConfig;
        [Header("掉落铁块数量")]
        public int ironCount;
        [Header("难度等级")]
        public float dangerDegree;
        [Header("挑战提示")]
        public string challengeTips;
    }

    public class ChallengeTable : CSVTable
    {
        public List<ChallengeItem> ChallengeItems = new List<ChallengeItem>();

        /// <summary>
        /// Column 0 is the stage index, 1 the spawn id, 4 the difficulty (invariant culture), 6 the
        /// blueprint config and 7 the iron count, with blank meaning 0. Columns 2, 3 and 5 are
        /// ignored, and challengeTips on each item is not set.
        /// </summary>
        public override void LoadTable(string[] tableLines)
        {
            base.LoadTable(tableLines);
            for(var i = 1;i < tableLines.Length;i++)
            {
                var str = tableLines[i].Split(',');
                // Short rows such as a trailing blank line are skipped, and parsing continues past
                // them.
                if(str.Length > 1)
                {
                    var challengeItem = new ChallengeItem()
                    {
                        challengeIndex = int.Parse(str[0]),
                        challengeSpawnId = str[1],
                        dangerDegree = float.Parse(str[4], CultureInfo.InvariantCulture),
                        blueprintConfig = str[6],
                        ironCount = str[7] == "" ? 0 : int.Parse(str[7]),
                    };
                    ChallengeItems.Add(challengeItem);
                }
            }
        }
    }
}
