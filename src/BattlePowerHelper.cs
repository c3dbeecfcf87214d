/*
 * Scores a skill as a single "power" number. The score is a 55/45 weighted mix of attack and HP. A
 * buff-derived rate scales either the attack part or the HP part, depending on the buff type. A
 * fixed per-skill addition multiplier scales the result. A skill can be named by an identity
 * string, which is parsed into a group type and a 0-based index, or by those two values directly.
 * For the player, equipment bonuses from the battle's player controller feed into the buff rate.
 */
using UnityEngine;
using System;
public class BattlePowerHelper 
{
    public static double CalculatePower(double atk, double hp, double groupLv, BuffData buffData, bool isPlayer, string skillIdentity, float atkRate)
    {
        // After "Skill" is removed, the first character must be a GroupType member name and the
        // second a 1-based digit. For example, a trailing "3" gives index 2. Only one digit is
        // read, and a bad character makes Enum.Parse or int.Parse throw.
        var str = skillIdentity.Replace("Skill", "");
        var groupType = (SkillGroupData.GroupType)Enum.Parse(typeof(SkillGroupData.GroupType), str[0].ToString());
        var groupIndex = int.Parse(str[1].ToString()) - 1;
        return CalculatePower(atk, hp, groupLv, buffData, isPlayer,groupType,groupIndex,atkRate);
    }

    public static double CalculatePower(double atk,double hp, double groupLv, BuffData buffData, bool isPlayer, SkillGroupData.GroupType groupType, int groupIndex, float atkRate)
    {
        double power = 0;
        var rate = GetAdditionRate(groupType, groupIndex); 
        var buffRate = GetBuffPowerRate(buffData, isPlayer);
        // atkRate scales attack before any buff is applied.
        atk *= atkRate;
        switch (buffData.buffType)
        {
            case CBuffType.qianghua:
            case CBuffType.baoji:
            case CBuffType.du:
            case CBuffType.pofang:
            case CBuffType.xuli:
                // Offensive buff types boost only the attack share. With atk 100, hp 200, buffRate
                // 1.2: 100*1.2*0.55 + 200*0.45 = 66 + 90 = 156, before the addition rate.
                power = atk * buffRate * 0.55f + hp * 0.45;
                break;
            case CBuffType.lianji:
            case CBuffType.xixue:
            case CBuffType.shuairuo:
            case CBuffType.tiebi:
            case CBuffType.huifu:
                // Defensive or sustain buff types boost only the HP share instead.
                power = atk * 0.55f + hp * buffRate * 0.45f;
                break;
            default:
                power = atk * 0.55f + hp * 0.45f;
                break;
        }
        // The final multiplier comes from the AdditionRate table, so it lies between 0.8 and 1.2.
        power *= rate;

        return power;
    }

    public static double GetBuffPowerRate(BuffData buffData, bool isPlayer)
    {
        double buffRate = 1;
        int buffRoundEnhance = 0;
        float buffValueEnhance = 0;
        // The player controller's equipment is read even for non-players, so a battle with a
        // player controller must exist.
        var equip = BattleManager.Instance.playerCtl.cEquipment;
        // Equipment round and value bonuses apply only to the player's own buffs. Enemies use the
        // raw buff parameters.
        if (isPlayer)
        {
            buffRoundEnhance = equip.GetBuffRoundEnhance(buffData.buffType);
            buffValueEnhance = equip.GetBuffValueEnhance(buffData.buffType);
        }
        switch (buffData.buffType)
        {
            case CBuffType.qianghua:
            case CBuffType.huifu:
                // buffParams[0] is a fraction here, so 0.3 gives a rate of 1.3.
                buffRate = 1 + buffData.buffParams[0] + buffValueEnhance;
                break;
            case CBuffType.baoji:
                // Here buffParams[0] is a percentage. With 20 and no equipment: (1 + 0.2) * 1.5 =
                // 1.8. The player's 1.5 critical multiplier also gains the equipment
                // critical-damage bonus.
                buffRate = (1 + (buffData.buffParams[0] + buffValueEnhance) / 100) * (isPlayer ? (1.5f + equip.GetCriticalDmgEnhance()) : 1.5f);
                break;
            case CBuffType.xixue:
                // This case does not add 1, so the rate is the parameter itself, such as 0.2. It
                // scales the HP share down unless the parameter exceeds 1.
                buffRate = buffData.buffParams[0] + buffValueEnhance;
                break;
            case CBuffType.lianji:
                // Math.Log(a, b) is the log of a in base b, so this is ln(1 + p/100); for p =
                // 0 it adds nothing and the rate is 1.
                buffRate = 1 + Math.Log(1 + (buffData.buffParams[0] + buffValueEnhance)/100, Math.E);
                break;
            case CBuffType.du:
                // buffParams[1] plus the round bonus is halved before weighting, so a duration of
                // 4 contributes 0.7 * 2 = 1.4.
                buffRate = 1 + (buffData.buffParams[0] + buffValueEnhance) + 0.7f * ((buffData.buffParams[1] + buffRoundEnhance) / 2);
                break;
            case CBuffType.pofang:
            case CBuffType.shuairuo:
                buffRate = 1 + (buffData.buffParams[0] + buffValueEnhance) + 0.8f * ((buffData.buffParams[1] + buffRoundEnhance) / 2);
                break;
            case CBuffType.tiebi:
                buffRate = 1 + (buffData.buffParams[0] + buffValueEnhance) + 1.2f * ((buffData.buffParams[1] + buffRoundEnhance) / 2);
                break;
            case CBuffType.xuli:
                // buffRoundEnhance / 2 is integer division: a bonus of 3 adds 1, and a bonus of 1
                // adds 0. With no bonus this term adds a flat 1.
                buffRate = 1 + (buffData.buffParams[0] + buffValueEnhance) + 1 * (1 + (buffRoundEnhance / 2)); 
                break;
        }
        // Buff types with no case, including the default, keep a rate of 1.
        return buffRate;
    }

    public static double GetAdditionRate(SkillGroupData.GroupType groupType, int groupIndex)
    {
        // The row is the GroupType's integer value and the column is the 0-based index. Either one
        // outside the 3x4 table throws.
        return 1 + AdditionRate[(int)groupType, groupIndex];
    }

    public static double GetAdditionRate(string skillIdentity)
    {
        var str = skillIdentity.Replace("Skill", "");
        var groupType = (SkillGroupData.GroupType)Enum.Parse(typeof(SkillGroupData.GroupType), str[0].ToString());
        var groupIndex = int.Parse(str[1].ToString()) - 1;
        return GetAdditionRate(groupType, groupIndex);
    }

    /// <summary>
    /// Three rows of four entries. Each entry is added to 1, so an entry of -0.2 becomes a
    /// multiplier of 0.8.
    /// </summary>
    static double[,] AdditionRate = new double[,]
    {
        {-0.2, 0.0, 0.0, 0.2},
        {0.2, 0.2, 0.0, 0.2},
        {0.2, 0.2, 0.2, 0.2},
    };
}
