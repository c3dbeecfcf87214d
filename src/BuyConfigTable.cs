/*
 * Parses a purchase-level table into entries keyed by level, each with a cost read from the table
 * and a fixed material requirement.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class BuyConfigTable : CSVTable
{
    Dictionary<int, BuyConfigData> tableDic = new Dictionary<int, BuyConfigData>();

    public BuyConfigData GetBuyData(int buyLv)
    {
        if (tableDic.ContainsKey(buyLv))
            return tableDic[buyLv];

        return null;
    }

    public int MaxBuyLevel
    {
        // This is the entry count, so it matches the highest level only when levels run without
        // gaps from 1.
        get { return tableDic.Count; }
    }


    public override void LoadTable(string[] tableLines)
    {
        base.LoadTable(tableLines);
        for (int i = 1; i < tableLines.Length; i++)
        {
            string[] lineStrs = tableLines[i].Split(',');
            BuyConfigData data = new BuyConfigData();

            // Every row after the header is parsed. The cost uses the invariant culture, so "1.5"
            // reads the same under any locale.
            data.BuyLevel = int.Parse(lineStrs[0]);      //buyLv
            data.BuyCost = double.Parse(lineStrs[1], CultureInfo.InvariantCulture);     //Cost
            // Set to 3 for every level rather than read from the table.
            data.NeedMat = 3;      //NeedMat
            // A repeated level makes Add throw.
            tableDic.Add(data.BuyLevel, data);
        }
    }

    public class BuyConfigData
    {
        public int BuyLevel;
        public double BuyCost;
        public int NeedMat;
    }
}
