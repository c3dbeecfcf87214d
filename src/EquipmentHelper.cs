/*
 * Turns an equipment effect record into one line of display text, chosen by its effect type.
 * String parameters are parsed as invariant-culture numbers and turned into percentages, rounds or
 * skill names. Skill-specific effects read a "GroupType,index" key to look up the skill's name
 * through GameManager. Buff-specific effects read a CBuffType name to pick a sentence tied to one
 * skill. Unhandled effect types are logged and give an empty string.
 */
using System;
using System.Globalization;
public class EquipmentHelper 
{
    /// <summary>
    /// The array index equals the numeral it holds, from 0 to 10.
    /// </summary>
    public static readonly string[] NUM_TO_CHAR_MAP = new string[] { "零", "一", "二", "三", "四", "五", "六", "七", "八", "九", "十"};

    public static string GetEquipmentEffectStr(EquipmentData.EquipmentEffect effect)
    {
        string effectStr = "";
        switch (effect.effectType)
        {
            case EquipmentData.EffectType.AtkAddition:
                // Invariant culture keeps "0.15" readable on comma-decimal locales. The stored
                // fraction is shown as a percentage, here 15.
                effectStr = string.Format("攻击力增加,{0}%", float.Parse(effect.effectParams[0], CultureInfo.InvariantCulture) * 100);
                break;
            case EquipmentData.EffectType.HpAddition:
                effectStr = string.Format("生命值增加,{0}%", float.Parse(effect.effectParams[0], CultureInfo.InvariantCulture) * 100);
                break;
            case EquipmentData.EffectType.EnhanceSkillAtk:
                // effectParams[0] is "GroupType,n" with n 1-based. It is converted to a 0-based
                // index for GetSingleSkillData. An unknown type name or a non-integer n throws.
                string[] str1 = effect.effectParams[0].Split(',');
                SkillGroupData.SingleSkillData skill1 =MonoSinglton<GameManager>.Instance.GetSkillGroup((SkillGroupData.GroupType)Enum.Parse(typeof(SkillGroupData.GroupType), str1[0])).GetSingleSkillData(int.Parse(str1[1]) - 1);
                // effectParams[1] holds the bonus fraction for the named skill.
                effectStr = string.Format("{0}攻击力增加,{1}%", skill1.skillData.skillName, float.Parse(effect.effectParams[1], CultureInfo.InvariantCulture) * 100);
                break;
            case EquipmentData.EffectType.EnhanceSkillHp:
                string[] str2 = effect.effectParams[0].Split(',');
                SkillGroupData.SingleSkillData skill2 = MonoSinglton<GameManager>.Instance.GetSkillGroup((SkillGroupData.GroupType)Enum.Parse(typeof(SkillGroupData.GroupType), str2[0])).GetSingleSkillData(int.Parse(str2[1]) - 1);
                effectStr = string.Format("{0}生命值增加,{1}%", skill2.skillData.skillName , float.Parse(effect.effectParams[1], CultureInfo.InvariantCulture) * 100);
                break;
            case EquipmentData.EffectType.EnhanceCriticalDmg:
                effectStr = string.Format("暴击伤害增加,{0}%", float.Parse(effect.effectParams[0], CultureInfo.InvariantCulture) * 100);
                break;
            case EquipmentData.EffectType.HealAddition:
                effectStr = string.Format("回复增加,{0}%", float.Parse(effect.effectParams[0], CultureInfo.InvariantCulture) * 100);
                break;
            case EquipmentData.EffectType.MoneyAddition:
                effectStr = string.Format("内力获取增加,{0}%", float.Parse(effect.effectParams[0], CultureInfo.InvariantCulture) * 100);
                break;
            case EquipmentData.EffectType.DoubleAddition:
                effectStr = string.Format("双倍攻击增加,{0}%", float.Parse(effect.effectParams[0], CultureInfo.InvariantCulture) * 100);
                break;
            case EquipmentData.EffectType.EnhanceBuffValue:
                // effectParams[0] must be a CBuffType member name, or Enum.Parse throws.
                // effectParams[1] holds the amount.
                var tmpType1 = (CBuffType)Enum.Parse(typeof(CBuffType), effect.effectParams[0]);
                switch (tmpType1)
                {
                    case CBuffType.qianghua:
                        effectStr = string.Format("少林拳的强化效果增加,{0}%", float.Parse(effect.effectParams[1], CultureInfo.InvariantCulture) * 100);
                        break;
                    case CBuffType.baoji:
                        // The baoji and lianji amounts are already percentages, so they are not
                        // multiplied by 100. This matches GetBuffPowerRate dividing those two by
                        // 100.
                        effectStr = string.Format("鸳鸯腿的暴击几率提高,{0}%", float.Parse(effect.effectParams[1], CultureInfo.InvariantCulture));
                        break;
                    case CBuffType.lianji:
                        effectStr = string.Format("降龙十八掌的连击几率提高,{0}%", float.Parse(effect.effectParams[1], CultureInfo.InvariantCulture));
                        break;
                    case CBuffType.xixue:
                        effectStr = string.Format("八极拳的吸血效果提高,{0}%", float.Parse(effect.effectParams[1], CultureInfo.InvariantCulture) * 100);
                        break;
                    case CBuffType.du:
                        effectStr = string.Format("升龙霸的内伤伤害提高,{0}%", float.Parse(effect.effectParams[1], CultureInfo.InvariantCulture) * 100);
                        break;
                    case CBuffType.pofang:
                        effectStr = string.Format("梯云纵的破防效果持续时间增加,{0}%", float.Parse(effect.effectParams[1], CultureInfo.InvariantCulture) * 100);
                        break;
                    case CBuffType.shixue:
                        effectStr = string.Format("无影脚的嗜血效果提高,{0}%", float.Parse(effect.effectParams[1], CultureInfo.InvariantCulture) * 100);
                        break;
                    case CBuffType.shuairuo:
                        effectStr = string.Format("凌波微步的衰弱效果提高,{0}%", float.Parse(effect.effectParams[1], CultureInfo.InvariantCulture) * 100);
                        break;
                    case CBuffType.tiebi:
                        effectStr = string.Format("金钟罩的持续时间增加,{0}%", float.Parse(effect.effectParams[1], CultureInfo.InvariantCulture) * 100);
                        break;
                    case CBuffType.huifu:
                        effectStr = string.Format("九阳神功的回复效果提高,{0}%", float.Parse(effect.effectParams[1], CultureInfo.InvariantCulture) * 100);
                        break;
                    case CBuffType.xuli:
                        effectStr = string.Format("易筋经的蓄力效果延长,{0}%", float.Parse(effect.effectParams[1], CultureInfo.InvariantCulture) * 100);
                        break;
                    case CBuffType.paidu:
                        // This sentence carries no number, so effectParams[1] is not read.
                        effectStr = string.Format("一阳指可以驱散对方身上的增益效果,");
                        break;
                }
                break;
            case EquipmentData.EffectType.EnhanceBuffRound:
                switch ((CBuffType)Enum.Parse(typeof(CBuffType), effect.effectParams[0]))
                {
                    case CBuffType.qianghua:
                        // Round bonuses are stored in half-round steps and integer-halved for
                        // display, so "3" shows as 1. A non-integer string throws in int.Parse.
                        effectStr = string.Format("少林拳的强化效果增加,{0}回合", int.Parse(effect.effectParams[1])/2);
                        break;
                    case CBuffType.baoji:
                        effectStr = string.Format("鸳鸯腿的暴击伤害提高,{0}回合", int.Parse(effect.effectParams[1])/2);
                        break;
                    case CBuffType.lianji:
                        effectStr = string.Format("降龙十八掌的连击几率提高,{0}回合", int.Parse(effect.effectParams[1])/2);
                        break;
                    case CBuffType.xixue:
                        effectStr = string.Format("八极拳的吸血效果提高,{0}回合", int.Parse(effect.effectParams[1])/2);
                        break;
                    case CBuffType.du:
                        effectStr = string.Format("升龙霸的内伤伤害提高,{0}回合", int.Parse(effect.effectParams[1])/2);
                        break;
                    case CBuffType.pofang:
                        effectStr = string.Format("梯云纵的破防效果持续时间增加,{0}回合", int.Parse(effect.effectParams[1])/2);
                        break;
                    case CBuffType.shixue:
                        effectStr = string.Format("无影脚的嗜血效果提高,{0}回合", int.Parse(effect.effectParams[1])/2);
                        break;
                    case CBuffType.shuairuo:
                        effectStr = string.Format("凌波微步的衰弱效果提高,{0}回合", int.Parse(effect.effectParams[1])/2);
                        break;
                    case CBuffType.tiebi:
                        effectStr = string.Format("金钟罩的持续时间增加,{0}回合", int.Parse(effect.effectParams[1])/2);
                        break;
                    case CBuffType.huifu:
                        effectStr = string.Format("九阳神功的回复效果提高,{0}回合", int.Parse(effect.effectParams[1])/2);
                        break;
                    case CBuffType.xuli:
                        effectStr = string.Format("易筋经的蓄力效果延长,{0}回合", int.Parse(effect.effectParams[1])/2);
                        break;
                    case CBuffType.paidu:
                        effectStr = string.Format("一阳指可以驱散对方身上的增益效果,");
                        break;
                }
                break;
            default:
                // Unlisted effect types produce an empty string after this log.
                UnityEngine.Debug.Log("没有显示的属性: " + effect.effectType);
                break;
        }
        return effectStr;
    }
}
