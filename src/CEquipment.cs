/*
 * Keeps one piece of equipment per equipment type for a character and works out which unit (set)
 * effects are active from how many equipped pieces share a unit identity. It answers stat queries
 * by adding each piece's own bonus to the matching active unit effects. Gaining or losing a piece
 * runs the same chain in order: update the dictionary, rebuild unit effects in CheckUnit, let the
 * controller's CStatus pull the new totals, then rewrite the saved equipment list through
 * GameManager. The query methods read CEquipments and unitEffects as the last change left them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;
using static SkillGroupData;
using static EquipmentData;


/// <summary>
/// RequireComponent makes Unity add a CControler alongside this component, so the lookup in Awake
/// has one to find; its Status is told about each equipment change.
/// </summary>
[RequireComponent(typeof(CControler))]
public class CEquipment : MonoBehaviour
{
    /// <summary>
    /// 用来表示玩家当前已装备的装备
    /// </summary>
    private Dictionary<EquipmentTpye, PlayerEquipment> CEquipments = new Dictionary<EquipmentTpye, PlayerEquipment>();
    private CControler cControler;

    private void Awake()
    {
        cControler = GetComponent<CControler>();
    }

    void Start()
    {
        
    }

    /// <summary>
    /// 初始化装备，这里读取的是玩家的装备配置
    /// </summary>
    /// <param name="usedEquipments"></param>
    public void InitCEquipment(List<string> usedEquipments)
    {
        // The input is copied before looping because each GainEquipment call clears and refills
        // GameManager's saved equipment list; if the caller passed that same list, a foreach over
        // it would throw once it changed.
        List<string> list = new List<string>();
        list.AddRange(usedEquipments);
        foreach (var equip in list)
        {
            // Entries equal to the text "Null" mark empty slots and are skipped. A later entry of
            // an already filled type is refused by GainEquipment with a warning, so the first one
            // wins.
            if (equip != "Null")
            {
                GainEquipment(new PlayerEquipment(equip));
            }
        }
    }

    /// <summary>
    /// Returns null when no piece of that type is equipped, so callers must check before use.
    /// </summary>
    public PlayerEquipment GetPlayerEquipment(EquipmentTpye equipmentTpye)
    {
        if (this.CEquipments.ContainsKey(equipmentTpye))
        {
            return this.CEquipments[equipmentTpye];
        }
        return null;
    }
    /// <summary>
    /// 获得一个装备，比如当合成装备时，或者读取装备配置时
    /// </summary>
    /// <param name="equip"></param>
    public bool GainEquipment(PlayerEquipment equip)
    {
        // Only one piece per type can be held, keyed by the type in equipmentData. A piece of an
        // occupied type is refused rather than replacing the old one, so call LoseEquipment first
        // to swap.
        if (!CEquipments.ContainsKey(equip.equipmentData.equipmentTpye))
        {
            CEquipments.Add(equip.equipmentData.equipmentTpye, equip);
            // CheckUnit must run before the status callback, because CStatus.onChangeEquipment
            // reads GetTotalAtkAddtion and GetTotalHpAddtion, which include the unit effects
            // CheckUnit rebuilds.
            CheckUnit();
            cControler.Status.onChangeEquipment(this);
            SaveCurEquipment();
            return true;
        }
        else
        {
            // On refusal nothing changes, no save happens and false is returned; the warning names
            // the piece already in the slot.
            Debug.LogWarning(string.Format("CEquipment Warning:\r\nAlreadly Has Same Type Equipment ,type is <{0}>,equipement name is <{1}>", equip.equipmentData.equipmentTpye, CEquipments[equip.equipmentData.equipmentTpye].qualitySetup.equipmentName));
            return false;
        }
    }

    /// <summary>
    /// 装备亡失的时候调用，当合成新装备时候被替换中的老装备需要被摘掉
    /// </summary>
    /// <param name="equip"></param>
    public void LoseEquipment(PlayerEquipment equip)
    {
        // Removal goes by type alone, so whatever piece occupies that slot is removed even if it
        // is not the passed instance; an empty slot makes this a no-op with no save.
        if (CEquipments.ContainsKey(equip.equipmentData.equipmentTpye))
        {
            CEquipments.Remove(equip.equipmentData.equipmentTpye);
            CheckUnit();
            cControler.Status.onChangeEquipment(this);
            SaveCurEquipment();
        }
    }

    /// <summary>
    /// 当前激活的配装效果
    /// </summary>
    Dictionary<string, List<UnitData.UnitEffect>> unitEffects = new Dictionary<string, List<UnitData.UnitEffect>>();
    /// <summary>
    /// 用来计算装备的种类数量，用来判断是否触发装备效果
    /// </summary>
    Dictionary<string, int> unitCount = new Dictionary<string, int>();
    /// <summary>
    /// Rebuilds both dictionaries from scratch. It first counts equipped pieces per unit identity,
    /// then collects, for each identity, every configured effect whose activeCount is reached. For
    /// example, three pieces sharing one identity whose config lists effects with activeCount 2 and
    /// 4 activate only the first effect.
    /// </summary>
    private void CheckUnit()
    {
        unitEffects.Clear();
        unitCount.Clear();
        //计算装备状态
        foreach (var equip in CEquipments)
        {
            // Pieces with a null or empty identity belong to no unit and are not counted.
            string identity = equip.Value.qualitySetup.unitIdentity;
            if (!string.IsNullOrEmpty(identity))
            {
                if (!unitCount.ContainsKey(identity))
                {
                    unitCount.Add(identity, 0);
                }
                unitCount[identity] += 1;
            }
        }

        foreach (var unit in unitCount)
        {
            //存在有符合本配装的装备
            //找到存储的配装中的数值
            var _unitData = MonoSinglton<GameConfigMgr>.Instance.FindUnitsData(unit.Key);
            for (int i = 0; i < _unitData.unitEffects.Count; i++)
            {
                //如果当前配装的数量达到配装效果的激活数量，激活其效果
                if (unit.Value >= _unitData.unitEffects[i].activeCount)
                {
                    if (!unitEffects.ContainsKey(unit.Key))
                    {
                        unitEffects.Add(_unitData.identity,new List<UnitData.UnitEffect>());
                    }
                    unitEffects[unit.Key].Add(_unitData.unitEffects[i]);
                }
            }
        }


    }

    /// <summary>
    /// This is a multiplier starting at 1, to which each piece's attack bonus and the first
    /// parameter of each active AtkAddition effect are added; pieces giving 0.1 and 0.2 plus an
    /// effect with text "0.05" give 1.35.
    /// </summary>
    public float GetTotalAtkAddtion()
    {
        float multi = 1;
        foreach (var item in CEquipments)
        {
            multi += item.Value.GetAtkAddtion();
        }

        foreach (var effect in unitEffects)
        {
            foreach (var unitEffect in effect.Value)
            {
                if (unitEffect.unitEffect.effectType == EffectType.AtkAddition)
                {
                    // The effect parameters are stored as text. float.Parse throws on malformed
                    // text and reads it in the invariant culture.
                    multi += float.Parse(unitEffect.unitEffect.effectParams[0], CultureInfo.InvariantCulture);
                }
            }
        }
        return multi;
    }

    public float GetTotalHpAddtion()
    {
        float multi = 1;
        foreach (var item in CEquipments)
        {
            multi += item.Value.GetHpAddtion();
        }

        foreach (var effect in unitEffects)
        {
            foreach (var unitEffect in effect.Value)
            {
                if (unitEffect.unitEffect.effectType == EffectType.HpAddition)
                {
                    multi += float.Parse(unitEffect.unitEffect.effectParams[0], CultureInfo.InvariantCulture);
                }
            }
        }
        return multi;
    }

    /// <summary>
    /// Unit effects match a skill group by text: the type name, a comma, then the one-based index,
    /// so groupIndex 0 of a type named X is compared with "X,1". The second parameter is the bonus
    /// added to the base of 1.
    /// </summary>
    public float GetGroupSkillAtkEnhance(SkillGroupData.GroupType groupType,int groupIndex)
    {
        string identity = groupType.ToString()+","+(groupIndex+1);
        float enhance = 1;
        foreach (var item in CEquipments)
        {
            enhance += item.Value.GetGroupSkillAtkEnhance(groupType, groupIndex);
        }

        foreach (var effect in unitEffects)
        {
            foreach (var unitEffect in effect.Value)
            {
                if (unitEffect.unitEffect.effectType == EffectType.EnhanceSkillAtk)
                {
                    if (identity == unitEffect.unitEffect.effectParams[0])
                    {
                        enhance += float.Parse(unitEffect.unitEffect.effectParams[1], CultureInfo.InvariantCulture);
                    }
                }
            }
        }
        return enhance;
    }

    public float GetGroupSkillHpEnhance(SkillGroupData.GroupType groupType, int groupIndex)
    {
        string identity = groupType.ToString() + "," + (groupIndex + 1);
        float enhance = 1;
        foreach (var item in CEquipments)
        {
            enhance += item.Value.GetGroupSkillHpEnhance(groupType, groupIndex);
        }

        foreach (var effect in unitEffects)
        {
            foreach (var unitEffect in effect.Value)
            {
                if (unitEffect.unitEffect.effectType == EffectType.EnhanceSkillHp)
                {
                    if (identity == unitEffect.unitEffect.effectParams[0])
                    {
                        enhance += float.Parse(unitEffect.unitEffect.effectParams[1], CultureInfo.InvariantCulture);
                    }
                }
            }
        }
        return enhance;
    }

    public float GetHealAddtion()
    {
        float multi = 1;
        foreach (var item in CEquipments)
        {
            multi += item.Value.GetHealAddtion();
        }

        foreach (var effect in unitEffects)
        {
            foreach (var unitEffect in effect.Value)
            {
                if (unitEffect.unitEffect.effectType == EffectType.HealAddition)
                {
                    multi += float.Parse(unitEffect.unitEffect.effectParams[0], CultureInfo.InvariantCulture);
                }
            }
        }
        return multi;
    }

    /// <summary>
    /// Additive bonuses like this one start at 0 instead of 1, so with nothing equipped and no
    /// active effects the result is 0.
    /// </summary>
    public float GetDoubleAddtion()
    {
        float addtion = 0;
        foreach (var item in CEquipments)
        {
            addtion += item.Value.GetDoubleAddtion();
        }

        foreach (var effect in unitEffects)
        {
            foreach (var unitEffect in effect.Value)
            {
                if (unitEffect.unitEffect.effectType == EffectType.DoubleAddition)
                {
                    addtion += float.Parse(unitEffect.unitEffect.effectParams[0], CultureInfo.InvariantCulture);
                }
            }
        }
        return addtion;
    }
    
    public float GetMoneyAddtion()
    {
        float addtion = 0;
        foreach (var item in CEquipments)
        {
            addtion += item.Value.GetMoneyAddtion();
        }

        foreach (var effect in unitEffects)
        {
            foreach (var unitEffect in effect.Value)
            {
                if (unitEffect.unitEffect.effectType == EffectType.MoneyAddition)
                {
                    addtion += float.Parse(unitEffect.unitEffect.effectParams[0], CultureInfo.InvariantCulture);
                }
            }
        }
        return addtion;
    }

    /// <summary>
    /// Rounds are integers. The second parameter goes through int.Parse with the current culture,
    /// and only effects whose first parameter equals the buff type's enum name count.
    /// </summary>
    public int GetBuffRoundEnhance(CBuffType cBuffType)
    {
        int addtion = 0;
        foreach (var item in CEquipments)
        {
            addtion += item.Value.GetBuffRoundEnhance(cBuffType);
        }

        foreach (var effect in unitEffects)
        {
            foreach (var unitEffect in effect.Value)
            {
                if (unitEffect.unitEffect.effectType == EffectType.EnhanceBuffRound)
                {
                    if (cBuffType.ToString() == unitEffect.unitEffect.effectParams[0])
                    {
                        addtion += int.Parse(unitEffect.unitEffect.effectParams[1]);
                    }
                }
            }
        }
        return addtion;
    }

    public float GetBuffValueEnhance(CBuffType cBuffType)
    {
        float multi = 0;
        foreach (var item in CEquipments)
        {
            multi += item.Value.GetBuffValueEnhance(cBuffType);
        }

        foreach (var effect in unitEffects)
        {
            foreach (var unitEffect in effect.Value)
            {
                if (unitEffect.unitEffect.effectType == EffectType.EnhanceBuffValue)
                {
                    if (cBuffType.ToString() == unitEffect.unitEffect.effectParams[0])
                    {
                        multi += float.Parse(unitEffect.unitEffect.effectParams[1], CultureInfo.InvariantCulture);
                    }
                }
            }
        }
        return multi;
    }

    /// <summary>
    /// Starts at 0 and adds every active EnhanceCriticalDmg effect, with no further parameter
    /// check.
    /// </summary>
    public float GetCriticalDmgEnhance()
    {
        float multi = 0;
        foreach (var item in CEquipments)
        {
            multi += item.Value.GetCriticalDmgEnhance();
        }

        foreach (var effect in unitEffects)
        {
            foreach (var unitEffect in effect.Value)
            {
                if (unitEffect.unitEffect.effectType == EffectType.EnhanceCriticalDmg)
                {
                    {
                        multi += float.Parse(unitEffect.unitEffect.effectParams[0], CultureInfo.InvariantCulture);
                    }
                }
            }
        }
        return multi;
    }

    /// <summary>
    /// 判断是否处于强趋散的状态
    /// </summary>
    /// <returns></returns>
    public bool GetQiangQuSan()
    {
        // Returns on the first piece that reports the state, so later pieces and unit effects are
        // not checked.
        foreach (var item in CEquipments)
        {
            if (item.Value.GetQiangQuSan())
            {
                return true;
            }
        }

        // Otherwise, any active EnhanceBuffValue unit effect whose first parameter is the name of
        // CBuffType.paidu also counts as being in this state.
        foreach (var effect in unitEffects)
        {
            foreach (var unitEffect in effect.Value)
            {
                if (unitEffect.unitEffect.effectType == EffectType.EnhanceBuffValue)
                {
                    {
                        if (CBuffType.paidu.ToString() == unitEffect.unitEffect.effectParams[0])
                        {
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Clears the saved list and refills it from the dictionary, so the save mirrors what is
    /// equipped now, in dictionary enumeration order. GameManager.Save then runs on every gain or
    /// loss.
    /// </summary>
    public void SaveCurEquipment()
    {
        MonoSinglton<GameManager>.Instance.GetAdditionData().newUsedEquipments.Clear();
        //存储
        foreach (var equip in CEquipments)
        {
            MonoSinglton<GameManager>.Instance.GetAdditionData().newUsedEquipments
.Add(equip.Value.ToSaveString());
        }

        MonoSinglton<GameManager>.Instance.Save();
    }

    /// <summary>
    /// Returns true as soon as any equipped piece reports enough material to level up, and false
    /// when nothing is equipped.
    /// </summary>
    public bool GetEquipmentMeetLvUp()
    {
        foreach (var item in CEquipments)
        {
            if(item.Value.MatMeetLvUp()) return true;
        }
        return false;
    }
}
