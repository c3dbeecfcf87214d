/*
 * Configures a treasure-box drop: images, description, fixed drop amounts and a weighted lottery
 * pool. The pool is either filled in the inspector or, when LoadTable runs with a CSV asset
 * assigned, replaced by rows parsed through the nested AwardTable. getRandomReward then picks one
 * pool entry by weight, while getAllDrop converts the whole pool when DropAll is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu]
public class AwardConfig : ScriptableObject
{
    [Header("掉落宝箱图片")]
    public Sprite boxImage;
    [Header("掉落宝箱开启图片")]
    public Sprite boxOpenImage;
    [Header("是否显示获取更多")]
    public bool showOtherReward;
    [Header("指定全部掉落")]
    public bool DropAll;
    [Header("宝箱描述")]
    public string awardDesc;
    [Header("奖池数据")]
    public List<LotteryData> Lottery;
    [Header("奖池数据配表(与奖池数据二选一)")]
    public TextAsset LotteryTable;
    [Header("掉落内力碎片")]
    public int buyMat;
    [Header("掉落物品总数")]
    public int dropCount = 6;
    [Header("掉落铁块")]
    public int slab;
    [Header("是否有必掉落")]
    public bool hasMustDrop;
    [Header("是否指定掉落组")]
    public bool dropInGroup;
    [Header("必掉落组")]
    public SkillGroupData.GroupType dropGroup;
    [Header("必掉落星级")]
    public int dropStar;
    [Header("装备Id(填写代表掉落的是装备)")]
    public string equipIdentity;
    [Header("装备星级")]
    public QualityLevel equipLevel;
    [Header("掉落数量")]
    public int dropNum;

    [Serializable]
    public class LotteryData
    {
        [Header("掉落类型")]
        public RewardType RewardType;
        [Header("(SkillMat)武功组类型")]
        public SkillGroupData.GroupType GroupType;
        [Header("(SkillMat)武功星级")]
        public int StarLevel;
        [Header("(Equip)装备Id(填写代表掉落的是装备)")]
        public string equipIdentity;
        [Header("(Equip/EquipMat)装备星级")]
        public QualityLevel equipLevel;
        [Header("奖池数量")]
        public int AwardCount;
        [Header("(EquipMat)装备碎片类型")]
        public EquipmentData.EquipmentTpye EquipmentType;
    }

    public UI_Reward.RewardData getRandomReward()
    {
        // Each entry's AwardCount acts as its weight in the draw.
        var totalWeight = Lottery.Sum(data => data.AwardCount);
        // The integer overload of Random.Range excludes its upper bound, so result lies in
        // 1..totalWeight.
        var result = UnityEngine.Random.Range(1, totalWeight + 1);
        int probability = 0;
        // Walks the pool, adding weights until the running sum reaches result. Example: weights 3,
        // 5, 2 give total 10; a result of 7 passes the first entry (sum 3) and selects the second
        // (sum 8).
        foreach (var lotteryData in Lottery.Where(t => probability < result)){
            probability = probability + lotteryData.AwardCount;
            if (probability >= result)
            {
                var data =  UI_Reward.RewardData.fromLottery(lotteryData);
                Debug.Log(data.RewardType);
                return data;
            }
        }
        // Reached when the pool is empty or every weight is zero: Range(1, 1) yields 1, and no
        // running sum ever reaches it.
        return null;
    }

    public List<UI_Reward.RewardData> getAllDrop()
    {
        var list = new List<UI_Reward.RewardData>();
        // Without DropAll the caller gets an empty list; with it, one reward per pool entry in
        // pool order, ignoring weights.
        if (!DropAll)
        {
            return list;
        }
        list.AddRange(Lottery.Select(UI_Reward.RewardData.fromLottery));
        return list;
    }

    public void LoadTable()
    {
        // With no table assigned, the inspector-filled Lottery list stays in use.
        if(LotteryTable == null){
            return;
        }
        var tableData = new AwardTable();
        Singlton<CSVTableManager>.Instance.LoadTableDirectly(LotteryTable.text,tableData);
        // The parsed list replaces the previous pool outright.
        Lottery = tableData.Lotteries;
    }

    public class AwardTable:CSVTable
    {
        public List<LotteryData> Lotteries = new List<LotteryData>();

        /// <summary>
        /// Column 0 is not read. Column 1 is the group name, 2 the star level, 3 the equipment id,
        /// 4 the 1-based equipment level, 5 the weight, and the optional 6 and 7 hold reward and
        /// equipment types as integers.
        /// </summary>
        public override void LoadTable(string[] tableLines)
        {
            base.LoadTable(tableLines);
            for(var i = 1;i < tableLines.Length;i++)
            {
                var str = tableLines[i].Split(',');
                // Rows with one field or fewer are skipped rather than ending the parse.
                if(str.Length > 1)
                {
                    // Blank cells fall back to group A, star 1 and White; a level of "2" becomes
                    // (QualityLevel)1. The weight column has no fallback, so a blank one makes
                    // int.Parse throw.
                    var lotteryData = new LotteryData()
                    {
                        AwardCount = int.Parse(str[5]),
                        equipIdentity = str[3],
                        equipLevel = str[4] == "" ? QualityLevel.White : (QualityLevel)(int.Parse(str[4]) - 1),
                        GroupType = str[1] == "" ? SkillGroupData.GroupType.A : (SkillGroupData.GroupType)Enum.Parse(typeof(SkillGroupData.GroupType),str[1]),
                        StarLevel = str[2] == "" ? 1 : int.Parse(str[2]),
                    };
                    if (str.Length > 6)
                    {
                        lotteryData.RewardType = (RewardType)int.Parse(str[6]);
                        lotteryData.EquipmentType = (EquipmentData.EquipmentTpye)int.Parse(str[7]);
                    }
                    else
                    {
                        // Older rows without type columns count as Equip when an equipment id is
                        // given and as SkillMat otherwise, with Weapon as the equipment type.
                        lotteryData.RewardType = lotteryData.equipIdentity != "" ? RewardType.Equip: RewardType.SkillMat;
                        lotteryData.EquipmentType = EquipmentData.EquipmentTpye.Weapon;
                    }
                    Lotteries.Add(lotteryData);
                }
            }
        }
    }
}
