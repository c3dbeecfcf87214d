using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The scene level table (Config/Table/SceneLevelTable). Row 0 is the header; the columns are
/// LevelID, isBossLevel (1/0 or true/false), sceneLevelMulti, SpawnDataUid, DropUid, RewardMoney.
/// </summary>
public class SceneLevelTable : CSVTable
{
    Dictionary<int, SceneLevelData> tableDic = new Dictionary<int, SceneLevelData>();

    /// <summary>
    /// The highest LevelID in the table.
    /// </summary>
    public int maxSceneLevel;

    /// <summary>
    /// Returns null for a level not in the table.
    /// </summary>
    public SceneLevelData FindSceneLevelData(int level)
    {
        if (tableDic.ContainsKey(level))
            return tableDic[level];

        return null;
    }

    public override void LoadTable(string[] tableLines)
    {
        base.LoadTable(tableLines);
        for (int i = 1; i < tableLines.Length; i++)
        {
            // Blank lines (such as the one after the last row) are skipped.
            if (tableLines[i].Trim() == "")
                continue;
            string[] lineStrs = tableLines[i].Trim().Split(',');
            SceneLevelData data = new SceneLevelData();
            data.LevelID = int.Parse(lineStrs[0]);
            data.isBossLevel = lineStrs[1] == "1" || lineStrs[1].ToLower() == "true";
            data.sceneLevelMulti = double.Parse(lineStrs[2], CultureInfo.InvariantCulture);
            data.SpawnDataUid = lineStrs[3];
            data.DropUid = lineStrs[4];
            data.RewardMoney = double.Parse(lineStrs[5], CultureInfo.InvariantCulture);
            tableDic[data.LevelID] = data;
            if (data.LevelID > maxSceneLevel)
            {
                maxSceneLevel = data.LevelID;
            }
        }
    }
}
