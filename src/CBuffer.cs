/*
 * Holds one combatant's active buff values, sitting beside its CControler, and turns them into
 * battle numbers. AddBuff writes a rate, plus an end time, tick count or round count for some
 * types, into per-type fields. RemoveBuff and ClearAllBuff zero those fields, while the Calculate
 * and Random methods read them. Equipment enhancement from cEquipment.GetBuffValueEnhance is added
 * only while the matching base buff is active. CalculateRealDamage combines this attacker's fields
 * with the defender's CBuffer, and CheckDuDamage counts poison down tick by tick.
 */
using UnityEngine;
using GConst;

public class CBuffer : MonoBehaviour
{
    private CControler _controler;
    /// <summary>
    /// Looks up the CControler on this GameObject on first read and caches it, so later reads skip
    /// GetComponent.
    /// </summary>
    public CControler controler
    {
        get
        {
            if(_controler == null)
            {
                _controler = GetComponent<CControler>();
            }
            return _controler;
        }
    }

    //增幅
    public float qianghuaRate;
    /// <summary>
    /// Absolute time on the Time.realtimeSinceStartup clock, not a duration.
    /// </summary>
    public float qianhuaEndTime;
    //连击
    public float lianjiRate;
    //吸血
    public float xixueRate;
    //暴击
    public float baojiRate;
    //毒
    public float duRate;
    /// <summary>
    /// Fixed when du is applied, from duRate times the owner's attack at that moment, so later
    /// attack changes do not alter it. Example: rate 0.2 and attack 500 give 100 per tick.
    /// </summary>
    public double duDamage;
    /// <summary>
    /// Remaining poison ticks; each CheckDuDamage call spends one.
    /// </summary>
    public float duEndCount;
    public float lastDuDamageTime;
    /// <summary>
    /// Gate for CheckDuDamage; ticking stops once it is false.
    /// </summary>
    private bool inDu;
    //破防
    public float pofangRate;
    public float pofangRound;
    //噬血
    public float shixueRate;
    //衰弱
    public float shuairuoRate;
    //铁壁
    public float tiebiRate;
    public float tiebiRound;
    //恢复
    public float huifuRate;
    //蓄力
    public float xuliRate;

    /// <summary>
    /// Each type overwrites its fields rather than stacking. buffParams[0] is the rate; qianghua,
    /// du, pofang and tiebi also read buffParams[1], so they need two values or indexing throws.
    /// </summary>
    public void AddBuff(CBuffType cBuffType, params float[] buffParams)
    {
        switch(cBuffType)
        {
            case CBuffType.qianghua:
                qianghuaRate = buffParams[0];
                // Example: applied at 120.5 s with a 10 s duration, it ends at 130.5.
                qianhuaEndTime = Time.realtimeSinceStartup + buffParams[1];
                break;
            case CBuffType.lianji:
                lianjiRate = buffParams[0];
                break;
            case CBuffType.xixue:
                xixueRate = buffParams[0];
                break;
            case CBuffType.baoji:
                baojiRate = buffParams[0];
                break;
            case CBuffType.du:
                duRate = buffParams[0];
                duDamage = duRate * controler.Status.GetAttack();
                duEndCount = buffParams[1];
                inDu = true;
                break;
            case CBuffType.pofang:
                pofangRate = buffParams[0];
                pofangRound = buffParams[1];
                break;
            case CBuffType.shixue:
                shixueRate = buffParams[0];
                break;
            case CBuffType.shuairuo:
                shuairuoRate = buffParams[0];
                break;
            case CBuffType.tiebi:
                tiebiRate = buffParams[0];
                tiebiRound = buffParams[1];
                break;
            case CBuffType.huifu:
                huifuRate = buffParams[0];
                break;
            case CBuffType.xuli:
                xuliRate = buffParams[0];
                break;
            // paidu stores nothing on this side. It clears du, shuairuo and pofang from the
            // opponent that BattleManager.GetOther returns. When this side's equipment reports
            // GetQiangQuSan as true, it also clears qianghua, tiebi and xuli, matching qiangqusan.
            // A null opponent is skipped.
            case CBuffType.paidu:
                bool own = false;
                if (controler.cEquipment != null)
                {
                    own = controler.cEquipment.GetQiangQuSan();
                }
                CControler other = MonoSinglton<BattleManager>.Instance.GetOther(controler.isPlayer);
                if (!own)
                {
                    if(other != null)
                    {
                        other.ClearSpecialBuff(CBuffType.du);
                        other.ClearSpecialBuff(CBuffType.shuairuo);
                        other.ClearSpecialBuff(CBuffType.pofang);

                    }
                }
                else
                {
                    if(other != null)
                    {
                        other.ClearSpecialBuff(CBuffType.du);
                        other.ClearSpecialBuff(CBuffType.shuairuo);
                        other.ClearSpecialBuff(CBuffType.pofang);
                        other.ClearSpecialBuff(CBuffType.qianghua);
                        other.ClearSpecialBuff(CBuffType.tiebi);
                        other.ClearSpecialBuff(CBuffType.xuli);
                    }
                }
                break;
            // Clears the same six buffs from the opponent regardless of equipment.
            case CBuffType.qiangqusan:
                CControler otherController = MonoSinglton<BattleManager>.Instance.GetOther(controler.isPlayer);
                if (otherController != null)
                {
                    otherController.ClearSpecialBuff(CBuffType.du);
                    otherController.ClearSpecialBuff(CBuffType.shuairuo);
                    otherController.ClearSpecialBuff(CBuffType.pofang);
                    otherController.ClearSpecialBuff(CBuffType.qianghua);
                    otherController.ClearSpecialBuff(CBuffType.tiebi);
                    otherController.ClearSpecialBuff(CBuffType.xuli);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// paidu and qiangqusan fall to default because they keep no state here.
    /// </summary>
    public void RemoveBuff(CBuffType cBuffType)
    {
        switch (cBuffType)
        {
            case CBuffType.qianghua:
                qianghuaRate = 0;
                qianhuaEndTime = 0;
                break;
            case CBuffType.lianji:
                lianjiRate = 0;
                break;
            case CBuffType.xixue:
                xixueRate = 0;
                break;
            case CBuffType.baoji:
                baojiRate = 0;
                break;
            case CBuffType.du:
                duRate = 0;
                duDamage = 0;
                duEndCount = 0;
                inDu = false;
                break;
            case CBuffType.pofang:
                pofangRate = 0;
                pofangRound = 0;
                break;
            case CBuffType.shixue:
                shixueRate = 0;
                break;
            case CBuffType.shuairuo:
                shuairuoRate = 0;
                break;
            case CBuffType.tiebi:
                tiebiRate = 0;
                tiebiRound = 0;
                break;
            case CBuffType.huifu:
                huifuRate = 0;
                break;
            case CBuffType.xuli:
                xuliRate = 0;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// duDamage is not reset, but inDu false stops ticking and the next du AddBuff recomputes it.
    /// </summary>
    public void ClearAllBuff()
    {
        qianghuaRate = 0;
        qianhuaEndTime = 0;
        lianjiRate = 0;
        xixueRate = 0;
        baojiRate = 0;
        duRate = 0;
        duEndCount = 0;
        inDu = false;
        pofangRate = 0;
        pofangRound = 0;
        shixueRate = 0;
        shuairuoRate = 0;
        tiebiRate = 0;
        tiebiRound = 0;
        huifuRate = 0;
        xuliRate = 0;
    }

    /// <summary>
    /// Multiplies the incoming damage by every factor; other must be non-null. Example: 100 damage,
    /// criticalRate 1.5, qianghua 0.2 plus 0.1 equipment, no pofang, xuli 0.5, defender tiebi 0.3
    /// and shuairuo 0.2: 100 × 1.5 × 1.3 × 1 × 1.5 × 0.7 × 0.8 = 163.8.
    /// </summary>
    public double CalculateRealDamage(double damage, CBuffer other, float criticalRate)
    {
        //计算增强
        float qianghua = (controler.cEquipment != null) ? controler.cEquipment.GetBuffValueEnhance(CBuffType.qianghua) : 0f;
        float shuairuo = (other.controler.cEquipment != null) ? other.controler.cEquipment.GetBuffValueEnhance(CBuffType.shuairuo) : 0f;

        // Equipment bonuses count only while the matching base buff is active on its owner.
        if(qianghuaRate <= 0)
        {
            qianghua = 0;
        }
        if(other.shuairuoRate <= 0)
        {
            shuairuo = 0;
        }

        // The weakness factor is clamped to 0..1, so a combined shuairuo of 1 or more zeroes the
        // damage. The tiebi factor is not clamped.
        damage = damage * criticalRate * (1f + qianghuaRate + qianghua) * (1f + pofangRate) * (1f + xuliRate) * (1 - other.tiebiRate) * Mathf.Clamp01(1 - (other.shuairuoRate + shuairuo));
        return damage;
    }

    public double CalculateBlood(double realdamage)
    {
        if(xixueRate <= 0)
        {
            return 0;
        }

        //计算增强
        float xixue = (controler.cEquipment != null) ? controler.cEquipment.GetBuffValueEnhance(CBuffType.xixue) : 0f;
        // Lifesteal as a fraction of dealt damage: 200 × (0.1 + 0.05) = 30.
        double value = realdamage * (xixueRate + xixue);
        return value;
    }

    public double CalculateHeal(CStatus cStatus)
    {
        if (huifuRate <= 0)
        {
            return 0;
        }

        //计算增强
        float huifu = (controler.cEquipment != null) ? controler.cEquipment.GetBuffValueEnhance(CBuffType.huifu) : 0f;
        // Scales with whatever cStatus.GetHealth returns, e.g. 1000 × 0.05 = 50.
        double value = cStatus.GetHealth() * (huifuRate + huifu);
        return value;
    }

    public double CalculateKillHeal(CStatus cStatus)
    {
        if (shixueRate <= 0)
        {
            return 0;
        }

        //计算增强
        float shixue = (controler.cEquipment != null) ? controler.cEquipment.GetBuffValueEnhance(CBuffType.shixue) : 0f;
        // Same fraction rule as CalculateHeal, applied to the given status's health.
        double value = (shixueRate + shixue) * cStatus.GetHealth();
        return value;
    }

    public bool RandomIsNextAttack()
    {
        if(lianjiRate > 0)
        {
            //计算增强
            float lianji = (controler.cEquipment != null) ? controler.cEquipment.GetBuffValueEnhance(CBuffType.lianji) : 0f;
            // Random.Range with ints excludes the max, giving 0..99, so this rate reads as a
            // percent. Example: 30 plus 10 gives a 40% chance, and 100 or more always succeeds.
            bool result = Random.Range(0, 100) < (lianjiRate + lianji);
            // The buff is spent after a single roll, hit or miss.
            RemoveBuff(CBuffType.lianji);
            return result;
        }
        else
        {
            return false;
        }
    }

    public bool RandomIsCritical()
    {
        if (baojiRate > 0)
        {
            //计算增强
            float baoji = (controler.cEquipment != null) ? controler.cEquipment.GetBuffValueEnhance(CBuffType.baoji) : 0f;
            // Same percent roll as the combo check, with the crit buff consumed afterwards.
            bool result = Random.Range(0, 100) < (baojiRate + baoji);
            RemoveBuff(CBuffType.baoji);
            return result;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// One poison tick, driven by the caller. Example: duDamage 100 with enhancement 0.5 deals 150
    /// per call, and a count of 3 ends after the third call.
    /// </summary>
    public void CheckDuDamage()
    {
        if(!inDu)
        {
            return;
        }

        //计算增强
        float du = (controler.cEquipment != null) ? controler.cEquipment.GetBuffValueEnhance(CBuffType.du) : 0f;
        double damage = duDamage * (1 + du);
        // Passes this combatant's own controller to the BattleManager along with the damage.
        MonoSinglton<BattleManager>.Instance.FixedDamageOther(controler, damage, false);

        duEndCount--;
        if (duEndCount <= 0)
        {
            // Removal goes through the controller's ClearSpecialBuff, and inDu is then set
            // directly as well.
            controler.ClearSpecialBuff(CBuffType.du);
            inDu = false;
        }
    }
}
