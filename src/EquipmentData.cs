/*
 * Holds one equipment item's quality tiers and parses its per-level settings from a text table.
 * Init finds the markers "White", "Green", "Blue", "Purple" and "Gold" in EquipmentDataTable and
 * cuts the text into five sections. It hands each QualitySetup the section at the index of its
 * quality level; the setup parses that section through CSVTableManager into LevelSetUpTable. Init
 * then fills two lookup dictionaries. FindQualityByLevel and FindLevelSetUp read only those
 * dictionaries, so they log an error and return null until Init has run.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class EquipmentData : ScriptableObject
{
    [Header("装备标识")]
    public string Identity;
    [Header("装备类型")]
    public EquipmentTpye equipmentTpye;
    [Header("装备属性配置表")]
    public TextAsset EquipmentDataTable;
    [Header("装备品级设置")]
    public List<QualitySetup> qualitySetups;

    /// <summary>
    /// Filled by Init with Add, so two QualitySetup entries with the same qualityLevel make Init
    /// throw ArgumentException.
    /// </summary>
    private Dictionary<QualityLevel, QualitySetup>                 qualitySetupDic = new Dictionary<QualityLevel, QualitySetup>();
    /// <summary>
    /// Maps quality level to equipment level to row. If one section has two rows with the same
    /// level, the inner Add throws.
    /// </summary>
    private Dictionary<QualityLevel, Dictionary<int, LevelSetUp>>  levelSetUpDic  = new Dictionary<QualityLevel, Dictionary<int, LevelSetUp>>();

    public QualitySetup FindQualityByLevel(QualityLevel qualityLevel)
    {
        // A missing level logs an error naming Identity and returns null, so callers must handle
        // null.
        if (qualitySetupDic.ContainsKey(qualityLevel)) return qualitySetupDic[qualityLevel];

        Debug.LogError("找不到品级数据 = " + qualityLevel + "," + Identity);
        return null;
    }
    public LevelSetUp FindLevelSetUp(QualityLevel qualityLevel, int equipmentLevel)
    {
        // The lookup has two stages. A miss at either the quality key or the level key falls
        // through to the same error log and null return.
        if (levelSetUpDic.ContainsKey(qualityLevel))
        {
            var levelList = levelSetUpDic[qualityLevel];
            if (levelList.ContainsKey(equipmentLevel))
                return levelList[equipmentLevel];
        }
        Debug.LogError("Can't Find Level Set Up  ,"+ Identity + ","+ qualityLevel +","+ equipmentLevel);
        return null;
    }

    /// <summary>
    /// Drops everything up to and including the first newline, so "White\n1,5" becomes "1,5". If
    /// there is no newline, IndexOf gives -1, index becomes 0 and the whole string is returned.
    /// </summary>
    public string CutLine(string original)
    {
        int index = original.IndexOf('\n') + 1;
        return original.Substring(index, original.Length - index);
    }

    public void Init()
    {
        var text        = EquipmentDataTable.text;

        // Each marker is found by its first occurrence anywhere in the text. The sections must
        // therefore come in the order White, Green, Blue, Purple, Gold, and no marker word may
        // appear earlier. A missing or out-of-order marker gives a negative length, and Substring
        // throws ArgumentOutOfRangeException.
        int whiteIndex  = text.IndexOf("White");
        int greenIndex  = text.IndexOf("Green");
        int blueIndex   = text.IndexOf("Blue");
        int purpleIndex = text.IndexOf("Purple");
        int goldIndex   = text.IndexOf("Gold");

        List<string> csvTextList = new List<string>();

        // Each section runs from its marker up to the next marker. CutLine removes the marker's
        // own line, and LevelSetUpTable.LoadTable then also skips index 0 of the lines it is
        // given.
        csvTextList.Add(CutLine(text.Substring(whiteIndex, greenIndex - whiteIndex))); 
        csvTextList.Add(CutLine(text.Substring(greenIndex, blueIndex - greenIndex))); 
        csvTextList.Add(CutLine(text.Substring(blueIndex, purpleIndex - blueIndex))); 
        csvTextList.Add(CutLine(text.Substring(purpleIndex, goldIndex - purpleIndex))); 
        // The Gold section has no following marker, so it runs to the end of the text.
        csvTextList.Add(CutLine(text.Substring(goldIndex, text.Length - goldIndex))); 

        // Clearing first lets Init run again on the same asset without Add throwing on keys left
        // from an earlier run.
        qualitySetupDic.Clear();
        levelSetUpDic.Clear();
        foreach (var item in qualitySetups)
        {
            // The quality level's integer value picks the section, so the values must run 0 to 4
            // in marker order; a value of 2 gets the Blue section. A value outside 0 to 4 throws
            // ArgumentOutOfRangeException.
            item.Init(csvTextList[((int)item.qualityLevel)]);

            qualitySetupDic.Add(item.qualityLevel, item);

            levelSetUpDic.Add(item.qualityLevel, new Dictionary<int, LevelSetUp>());
            // levelSetUps was just replaced by item.Init with the rows parsed from this section.
            foreach (var setupItem in item.levelSetUps)
            {
                levelSetUpDic[item.qualityLevel].Add(setupItem.equimentLevel, setupItem);
            }
        }
    }

    public enum EquipmentTpye
    {
        Weapon,
        Armor,
        Shoe,
        Item
    }

    /// <summary>
    /// LoadEffect turns table cells into members by exact name with Enum.Parse, so renaming a
    /// member breaks every table that uses the old name.
    /// </summary>
    public enum EffectType
    {
        Invalid,
        AtkAddition,//攻击提升
        HpAddition,//气血提升
        EnhanceSkillAtk,//技能伤害增强
        EnhanceSkillHp,//技能回复增强
        EnhanceCriticalDmg,//暴击伤害增强
        HealAddition,//回血增加
        MoneyAddition,//金钱增加
        DoubleAddition,//双倍时长增加
        EnhanceBuffValue,//增强基础增益、减益效果
        EnhanceBuffRound//增加增益值、减益持续回合
    }

    [System.Serializable]
    public class EquipmentEffect
    {
        [Header("特效类型")]
        public EquipmentData.EffectType effectType;
        [Header("特效参数")]
        public string[] effectParams;
    }


    [System.Serializable]
    public class QualitySetup
    {
        [Header("装备名称")]
        public string equipmentName;
        [Header("装备图标")]
        public Sprite icon;
        [Header("品质等级")]
        public QualityLevel qualityLevel;
        [Header("装备描述")]
        public string description;
        [Header("打造需求的铁块数量")]
        public int gainNeedMat;
        [Header("打造需求的图纸数量")]
        public int gainNeedBlueprint;
        [Header("升级需求的铁块数量")]
        public int upNeedMat;
        [Header("升级需求的图纸数量")]
        public int upNeedBlueprint;
        [Header("回收材料")]
        [HideInInspector]
        public int recyleMat;
        [Header("装备特效")]
        [HideInInspector]
        public List<EquipmentEffect> equipmentEffects;
        [Header("装备等级配置")]
        public List<LevelSetUp> levelSetUps;

        public LevelSetUpTable levelSetUpTable;

        [Header("套装标识(不填则没有套装效果)")]
        public string unitIdentity;

        /// <summary>
        /// Each call builds a fresh table and replaces levelSetUps with the parsed rows, discarding
        /// any list set in the inspector.
        /// </summary>
        public void Init(string csvText)
        {
            levelSetUpTable = new LevelSetUpTable();
            Singlton<CSVTableManager>.Instance.LoadTableDirectly(csvText, levelSetUpTable);

            levelSetUps = levelSetUpTable.levelSetUps;
        }
    }

    public class LevelSetUp
    {
        [HideInInspector]
        public string name;
        [Header("装备等级")]
        public int equimentLevel;
        [Header("升级需要铁块数量")]
        public int needIronMat;
        [Header("装备特效")]
        public List<EquipmentEffect> equipmentEffects = new List<EquipmentEffect>();
    }

    /// <summary>
    /// Each non-empty line after the first becomes one LevelSetUp, in the order the lines appear.
    /// </summary>
    public class LevelSetUpTable : CSVTable
    {
        public List<LevelSetUp> levelSetUps = new List<LevelSetUp>();

        /// <summary>
        /// Row format: column 0 is the level, column 1 is the iron cost (empty means 0), and
        /// effects start at column 2. For example, "3,120,AtkAddition,0.1,HpAddition,0.2" gives
        /// level 3, cost 120 and two effects.
        /// </summary>
        public override void LoadTable(string[] tableLines)
        {
            base.LoadTable(tableLines);
            for (int i = 1; i < tableLines.Length; i++)
            {
                string line = tableLines[i];
                // Blank lines, such as one after a trailing newline, are skipped instead of
                // parsed.
                if (!string.IsNullOrEmpty(line))
                {
                    // This is a plain comma split with no quoting, which is why LoadEffect joins
                    // two cells back together for the skill effects.
                    string[] cols = line.Split(',');
                    LevelSetUp set = new LevelSetUp();


                    // int.Parse throws FormatException if the level cell is not a whole number.
                    set.equimentLevel = int.Parse(cols[0]);
                    set.needIronMat = (string.IsNullOrEmpty(cols[1]) ? 0 : int.Parse(cols[1]));

                    int index = 2;
                    // The loop stops only when LoadEffect sets index to -1. Every other path
                    // advances index by at least one, so it always ends.
                    while (index != -1)
                    {
                        var effect = LoadEffect(cols, ref index);
                        if (effect != null)
                            set.equipmentEffects.Add(effect);
                    }

                    levelSetUps.Add(set);
                }
            }
        }

        /// <summary>
        /// Reads one effect starting at cols[index] and moves index past the cells it used.
        /// Reaching the end of the row or an empty type cell sets index to -1 and returns null.
        /// </summary>
        public EquipmentData.EquipmentEffect LoadEffect(string[] cols, ref int index)
        {

            if (index >= cols.Length)
            {
                index = -1;
                return null;
            }

            string effectTypeStr = cols[index];
            if (string.IsNullOrEmpty(effectTypeStr))
            {
                index = -1;
                return null;
            }

            EquipmentData.EquipmentEffect effect = new EquipmentData.EquipmentEffect();

            // The cell must match an EffectType name exactly, or Enum.Parse throws. Invalid, and
            // any type without a case below, consumes only its own column.
            EffectType effectType = (EffectType)System.Enum.Parse(typeof(EffectType), effectTypeStr);
            effect.effectType = effectType;
            switch (effectType)
            {
                case EffectType.AtkAddition:
                case EffectType.HpAddition:
                case EffectType.EnhanceCriticalDmg:
                case EffectType.HealAddition:
                case EffectType.MoneyAddition:
                case EffectType.DoubleAddition:
                    effect.effectParams = new string[1];
                    // Takes one parameter and uses two cells. If the parameter cell is past the
                    // end of the row, this throws IndexOutOfRangeException.
                    effect.effectParams[0] = cols[index + 1];
                    index = index + 2;
                    break;
                case EffectType.EnhanceBuffValue:
                case EffectType.EnhanceBuffRound:
                    effect.effectParams = new string[2];
                    effect.effectParams[0] = cols[index + 1];
                    // When the first parameter is "paidu", only one parameter is read:
                    // effectParams[1] stays null and two cells are used instead of three.
                    if(effect.effectParams[0] == "paidu")
                    {
                        index = index + 2;
                    }
                    else
                    {
                        effect.effectParams[1] = cols[index + 2];
                        index = index + 3;
                    }
                    break;
                case EffectType.EnhanceSkillAtk:
                case EffectType.EnhanceSkillHp:
                    effect.effectParams = new string[2];
                    // The two cells were split on a comma, so they are joined again as one
                    // parameter. "EnhanceSkillAtk,a,b,c" gives params ["a,b","c"] and index
                    // advances by 4.
                    effect.effectParams[0] = cols[index + 1] + "," + cols[index + 2];
                    effect.effectParams[1] = cols[index + 3];
                    index = index + 4;
                    break;
                // Any type without a case gets no effectParams and moves past its own cell only.
                default:
                    index = index + 1;
                    break;
            }
            return effect;
        }
    }
  
}
