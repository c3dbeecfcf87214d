/*
 * Holds a combatant's level, base stats, current and maximum health, attack, and the multipliers
 * that equipment, acupoints and school apply. Change callbacks store new multipliers, then
 * recompute skill-derived health and battle power, in that order. Damage and healing keep current
 * health between 0 and the maximum. onDead fires once per life, and Reborn restarts at full
 * health.
 */
using UnityEngine;
using System;
using LitJson;
using System.Linq;
using static GamePoolAttribute;

public class CStatus : MonoBehaviour {
    public CControler controler;
    #region 数值
    [Header("等级")]
    public int LV;
    [Header("移动速度")]
    public float MoveSpeed = 1f;
    [Header("基础生命值")]
    public double BaseHealth;
    [Header("基础攻击力")]
    public double BaseAttack;
    [Header("战斗力")]
    public double battlePower;
    [Header("当前血量")]
    public double curDisplayHealth;

    /// <summary>
    /// These multipliers stay at 1 until the matching change callback runs, so stats computed
    /// before then ignore that source.
    /// </summary>
    public float equip_atk_addtion = 1;
    public float equip_hp_addtion = 1;

    public float acupoint_atk_addtion = 1;
    public float acupoint_hp_addtion = 1;

    public float school_atk_addtion = 1;
    public float school_hp_addtion = 1;


    /// <summary>
    /// Sums one power figure per equipped skill group. The base attack and health of its current
    /// skill are scaled by the group's equipment enhancement, the three stored multipliers and 1.5
    /// to the group level, so level 2 scales by 2.25.
    /// </summary>
    public void RefreshPower()
    {
        battlePower = 0;
        foreach (var item in controler.playerEquipGroup)
        {
            var group = item.Value;
            SkillGroupData.SingleSkillData data = group.group.GetCurrentSingleSkill();
            float _hpEhance = controler.cEquipment.GetGroupSkillHpEnhance(group.group.groupType, group.group.groupIndex);
            float _atkEhance = controler.cEquipment.GetGroupSkillAtkEnhance(group.group.groupType, group.group.groupIndex);


            double attack = data.BaseAttack * _atkEhance * equip_atk_addtion * acupoint_atk_addtion * school_atk_addtion * Math.Pow(1.5f, group.groupLv);
            double hp = data.BaseHealth * _hpEhance * equip_hp_addtion * acupoint_hp_addtion * school_hp_addtion * Math.Pow(1.5f, group.groupLv);
            // Each group is passed a weight of 1 divided by the group count, such as 0.25 for four
            // groups; with no groups the loop does not run and power stays 0.
            battlePower+=BattlePowerHelper.CalculatePower(attack,hp,group.groupLv,data.buffData,true,group.group.groupType,group.group.groupIndex, 1f/controler.playerEquipGroup.Count);
        }
    }

    /// <summary>
    /// Equals 1 except for the player outside ChallengeMode while GameManager reports double-attack
    /// time left; then it is the acupoint attack multiplier plus the equipment double bonus.
    /// </summary>
    public float doubleMultiRate
    {
        get
        {
            if (controler == null)
            {
                return 1;
            }
            if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.ChallengeMode)
            {
                return 1;
            }
            if (controler.isPlayer)
            {
                if (MonoSinglton<GameManager>.Instance.GetDoubleAttackRestTime()>0)
                {
                    return controler.cAcupoint.GetAtkMulti() + controler.cEquipment.GetDoubleAddtion();
                }
                else
                {
                    return 1;
                }
            }
            return 1;
        }
    }
    #endregion

    #region 最大血量
    private double _skillTotalHealth = 0;
    /// <summary>
    /// The getter recomputes the maximum from base plus skill health times every health multiplier
    /// on each read, so a value written through the setter lasts only until the next read.
    /// </summary>
    private double totalHealth
    {
        get
        {
            // Health takes the square root of doubleMultiRate, so a rate of 4 doubles maximum
            // health; GetAttack applies the same root to attack.
            _totalHealth = (BaseHealth + _skillTotalHealth) * equip_hp_addtion * acupoint_hp_addtion*school_hp_addtion * Math.Sqrt(doubleMultiRate);
            return _totalHealth;
        }
        set { _totalHealth = value; }
    }
    #endregion

    #region 当前血量(加成后)
    private double _totalHealth;
    private double _curHealth;
    private double curHealth
    {
        get { return _curHealth; }
        set { _curHealth = value; }
    }
    #endregion

    #region 总攻击
    double curGroupAtk;//加成前
    double totalAttack;//加成后
    #endregion

    #region 死亡信号
    public System.Action onDead;
    private bool hasDead = false;
    #endregion

    #region 主动联系属性
    private System.Action onStatusChanged;
    #endregion

    public void SetTotalAttack(double attack)
    {
        totalAttack = attack;
    }

    /// <summary>
    /// Stores the unscaled group attack and sets total attack to it times the three attack
    /// multipliers, the equipment group enhancement and SchoolHelper's group enhancement.
    /// </summary>
    public void CalculatePlayerAtk(double groupAtk,SkillGroupData.GroupType groupType,int groupIndex)
    {
        curGroupAtk = groupAtk;

        float enhance = controler.cEquipment.GetGroupSkillAtkEnhance(groupType, groupIndex);
        float schoolEnhance = SchoolHelper.GetGroupSkillAtkEnhance(groupType, groupIndex);
        double value = groupAtk * equip_atk_addtion * acupoint_atk_addtion*school_atk_addtion * enhance * schoolEnhance;
        SetTotalAttack(value);
    }

    public bool isDead
    {
        get { return curHealth <= 0; }
    }

    #region 委托
    public void SetStatusChanged(System.Action listener)
    {
        onStatusChanged += listener;
    }

    private void InvokeStatusChanged()
    {
        if (onStatusChanged != null)
        {
            onStatusChanged();
        }
    }
    #endregion

    /// <summary>
    /// Lowers current health by the damage and passes the result through Utils.Clamp with bounds 0
    /// and the current maximum, then notifies SetStatusChanged listeners. It does not fire onDead,
    /// which needs InvokeOnDead.
    /// </summary>
    public void GetDamage(double damage)
    {
        curHealth -= damage;
        curHealth = Utils.Clamp(curHealth, 0, totalHealth);

        InvokeStatusChanged();
    }

    /// <summary>
    /// 状态检查函数，调用它以此来检查是否需要切换到死亡状态
    /// </summary>
    public void InvokeOnDead()
    {
        // hasDead lets onDead run at most once until Reborn clears it; with no listener nothing is
        // marked, so a later call can still fire.
        if (isDead && onDead != null&&!hasDead)
        {
            onDead();
            hasDead = true;
        }
    }

    public void InitEnemyStatus()
    {
        totalHealth = BaseHealth;
        totalAttack = BaseAttack;
        Reborn();
    }

    public void SetBaseHealth(int health)
    {
        BaseHealth = health;
        totalHealth = BaseHealth;
    }

    /// <summary>
    /// Enemies get total attack unchanged, while players get it scaled by the square root of
    /// doubleMultiRate; for example, a rate of 4 doubles it.
    /// </summary>
    public double GetAttack()
    {
        if (!controler.isPlayer) return totalAttack;
        return Math.Sqrt(doubleMultiRate) * totalAttack;
    }

    public double GetCurrentHealth()
    {
        return curHealth;
    }

    public double GetHealth()
    {
        return totalHealth;
    }

    /// <summary>
    /// Adds the current maximum to current health, so 40 of 100 becomes 140, then writes twice the
    /// maximum through the setter.
    /// </summary>
    public void SyncDoubleTotalHealth()
    {
        curHealth += totalHealth;
        totalHealth = 2 * totalHealth;
    }

    public void Reborn()
    {
        curHealth = totalHealth;
        hasDead = false;
    }

    public void Revover(double health)
    {
        curHealth = Utils.Clamp(curHealth+health, 0, totalHealth);
    }

    /// <summary>
    /// 计算由技能等级带来的总血量,应该只能被玩家或僵尸实例化对象调用
    /// </summary>
    public void CalculateSkillHealth()
    {
        _skillTotalHealth = 0;
        // In SceneLevelMode each equipped group adds its current skill's base health times 1.5 to
        // its level and both enhancements. Modes other than this one and ChallengeMode leave skill
        // health at 0.
        if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.SceneLevelMode)
        {
            foreach (var item in controler.playerEquipGroup)
            {
                var group = item.Value;
                float enhance = controler.cEquipment.GetGroupSkillHpEnhance(group.group.groupType, group.group.groupIndex);
                float schoolenhance = SchoolHelper.GetGroupSkillHpEnhance(group.group.groupType, group.group.groupIndex);
                SkillGroupData.SingleSkillData data = group.group.GetCurrentSingleSkill();
                int lv = group.groupLv;
                _skillTotalHealth += data.BaseHealth * Math.Pow(1.5, lv) * enhance * schoolenhance;
            }
        }
        else if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.ChallengeMode)
        {
            // In ChallengeMode the groups come from the challenge UI's equipped skills, and no
            // level factor is applied.
            foreach (var item in MonoSinglton<UIMgr>.Instance.FindUI<UI_ChallengeMode>("UI_ChallengeMode").ui_Equipement.equipSkills)
            {
                //这里传进去的Group实例是一个一级的，因为我们只需要一级的血量
                var ui = item.Value;
                SkillGroup group = MonoSinglton<GameManager>.Instance.GetSkillGroup(ui.groupType);
                SkillGroupData.GroupType groupType = ui.groupType;
                int groupIndex = ui.groupIndex;
                float enhance = controler.cEquipment.GetGroupSkillHpEnhance(groupType, groupIndex);
                float schoolenhance = SchoolHelper.GetGroupSkillHpEnhance(groupType, groupIndex);
                SkillGroupData.SingleSkillData data = group.GetSingleSkillData(groupIndex);
                _skillTotalHealth += data.BaseHealth * enhance*schoolenhance;
            }
        }


    }

    public void OnChangeSkill()
    {
        CalculateSkillHealth();
        RefreshPower();
    }

    /// <summary>
    /// Multipliers are stored before CalculateSkillHealth and RefreshPower run, because both read
    /// them.
    /// </summary>
    public void onChangeEquipment(CEquipment cEquipment)
    {
        equip_atk_addtion = cEquipment.GetTotalAtkAddtion();
        equip_hp_addtion = cEquipment.GetTotalHpAddtion();
        CalculateSkillHealth();
        RefreshPower();
    }

    public void onGainAcupoint(CAcupoint cAcupoint)
    {
        acupoint_atk_addtion = cAcupoint.GetTotalAtkAddtion();
        acupoint_hp_addtion = cAcupoint.GetTotalHpAddtion();
        CalculateSkillHealth();
        RefreshPower();
    }

    public void onSchoolChange()
    {
        school_atk_addtion = SchoolHelper.GetTotalAtkAddtion();
        school_hp_addtion = SchoolHelper.GetTotalHpAddtion();
        CalculateSkillHealth();
        RefreshPower();
    }

    private void Start()
    {
        // controler is assigned here in Start, and the null check in doubleMultiRate covers reads
        // made before that.
        controler = GetComponent<CControler>();
    }


}
