/*
 * Helpers that present buffs in the battle UI. They show floating buff names in a color bucket
 * derived from the buff type, and put buff icons on the player's or enemy's buff area. They also
 * build description text from a BuffData's parameters and turn a controller's particle effects on
 * or off. Buff types shuairuo, du and pofang are treated as effects placed on the opponent: their
 * icons go to the side opposite the controller that applied them. Every UI method looks up the
 * "UI_Main" panel through UIMgr.
 */
using UnityEngine;
public class BuffHelper
{
    /// <summary>
    /// Indexed by the integer value of CBuffType. Slot 0 is a placeholder, so the 13 entries cover
    /// values 0 to 12.
    /// </summary>
    static string[] buffNameList = new string[]
    {
        "Invaild",
        "强化",
        "暴击",
        "连击",
        "吸血",
        "内伤",
        "破防",
        "嗜血",
        "衰弱",
        "驱散",
        "铁壁",
        "回复",
        "蓄力"
    };

    public static string GetBuffName(CBuffType buffType)
    {
        // A buff value outside 0 to 12 throws IndexOutOfRangeException.
        return buffNameList[(int)buffType];
    }

    public static void ShowBuffText(CBuffType buffType, int filter, CControler cControler)
    {
        // Text appears only when filter contains this buff type, as checked by
        // Utils.ContainBuffType.
        if (Utils.ContainBuffType(buffType, filter))
        {

            var ui = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
            // Groups buffs four at a time into color slots: values 1-4 use slot 0, 5-8 use slot 1,
            // and 9-12 use slot 2. The invalid value 0 gives (0-1)/4 = 0 under C# truncation.
            int colorIndex = ((int)buffType - 1)/4;
            ui.ShowFloatText(GetBuffName(buffType), cControler, MonoSinglton<GameConfigMgr>.Instance.gameConfig.BuffTextColors[colorIndex], MonoSinglton<GameConfigMgr>.Instance.gameConfig.BuffOutlineColors[colorIndex], MonoSinglton<GameConfigMgr>.Instance.gameConfig.FloatEffectFontSize, false, 0.7f, false);
        }
    }

    /// <summary>
    /// Same colors as above, but with caller-supplied text and no filter check.
    /// </summary>
    public static void ShowBuffText(string text, CBuffType buffType,CControler cControler)
    {
        var ui = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
        int colorIndex = ((int)buffType - 1) / 4;
        ui.ShowFloatText(text, cControler, MonoSinglton<GameConfigMgr>.Instance.gameConfig.BuffTextColors[colorIndex], MonoSinglton<GameConfigMgr>.Instance.gameConfig.BuffOutlineColors[colorIndex], MonoSinglton<GameConfigMgr>.Instance.gameConfig.FloatEffectFontSize, false, 0.7f, false);
    }

    public static void AddBuffIcon(CBuffType buffType, CControler cControler)
    {
        var ui = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
        // isPlayer marks the controller that applies the buff. Opponent-targeted types show on the
        // other side's area, and all other types show on the caster's own area.
        if (cControler.isPlayer)
        {
            if (buffType == CBuffType.shuairuo || buffType == CBuffType.du || buffType == CBuffType.pofang)
            {
                ui.enemyBuffArea.AddBuffIcon(buffType);
            }
            else
            {
                ui.playerBuffArea.AddBuffIcon(buffType);
            }
        }
        else
        {
            if (buffType == CBuffType.shuairuo || buffType == CBuffType.du || buffType == CBuffType.pofang)
            {
                ui.playerBuffArea.AddBuffIcon(buffType);
            }
            else
            {
                ui.enemyBuffArea.AddBuffIcon(buffType);
            }
        }
    }

    /// <summary>
    /// Mirrors AddBuffIcon's side choice, so an icon is removed from the same area it was added to.
    /// </summary>
    public static void RemoveBuffIcon(CBuffType buffType, CControler cControler)
    {
        var ui = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
        if (cControler.isPlayer)
        {
            if (buffType == CBuffType.shuairuo || buffType == CBuffType.du || buffType == CBuffType.pofang)
            {
                ui.enemyBuffArea.RemoveBuffIcon(buffType);
            }
            else
            {
                ui.playerBuffArea.RemoveBuffIcon(buffType);
            }
        }
        else
        {
            if (buffType == CBuffType.shuairuo || buffType == CBuffType.du || buffType == CBuffType.pofang)
            {
                ui.playerBuffArea.RemoveBuffIcon(buffType);
            }
            else
            {
                ui.enemyBuffArea.RemoveBuffIcon(buffType);
            }
        }
    }

    /// <summary>
    /// Unlike add and remove, this clears the controller's own area only. It does not apply the
    /// opponent-side rule.
    /// </summary>
    public static void ClearAllBuffIcon(CControler cControler)
    {
        var ui = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
        if (cControler.isPlayer)
        {
            ui.playerBuffArea.ClearAllBuffIcon();
        }
        else
        {
            ui.enemyBuffArea.ClearAllBuffIcon();
        }
    }

    /// <summary>
    /// Parameter scales differ by type. Fractions such as 0.3 are multiplied by 100 for display,
    /// while baoji and lianji are stored as percentages and printed as is. Types with no case
    /// return an empty string.
    /// </summary>
    public static string GetBuffDesString(BuffData buffData)
    {
        switch (buffData.buffType)
        {
            case CBuffType.qianghua:
                return string.Format("强化：用此技能击杀敌人后，下一招的伤害提高{0}%。", buffData.buffParams[0] * 100);
            case CBuffType.lianji:
                return string.Format("连击：{0}%的几率下一回合继续出招。", buffData.buffParams[0]);
            case CBuffType.xixue:
                return string.Format("吸血：自身回复伤害值{0}%的血量", buffData.buffParams[0] * 100);
            case CBuffType.baoji:
                return string.Format("暴击：有{0}%的几率造成暴击，暴击时伤害提高50%", buffData.buffParams[0]);
            case CBuffType.du:
                return string.Format("内伤：对方回合开始时造成伤害值的{0}%,持续{1}次", buffData.buffParams[0] * 100, buffData.buffParams[1]);
            case CBuffType.pofang:
                // The cast binds to buffParams[1] before the division, so a duration of 5 is shown
                // as 5/2 = 2 rounds.
                return string.Format("破防：对方下{0}回合受到的伤害提高{1}%",(int)buffData.buffParams[1]/2,buffData.buffParams[0]*100);
            case CBuffType.shixue:
                return string.Format("嗜血：击杀敌人时回复对方血量上限{0}%的血量",buffData.buffParams[0]*100);
            case CBuffType.shuairuo:
                return string.Format("衰弱：对方下{0}回合造成的伤害降低{1}%",(int)buffData.buffParams[1]/2, buffData.buffParams[0] * 100);
            case CBuffType.paidu:
                return string.Format("驱散：去除自身一切负面效果");
            case CBuffType.tiebi:
                return string.Format("铁壁：下{0}回合受到的伤害降低{1}%", (int)buffData.buffParams[1]/2, buffData.buffParams[0] * 100);
            case CBuffType.huifu:
                return string.Format("回复：释放后回复自身血量的{0}%", buffData.buffParams[0]*100);
            case CBuffType.xuli:
                return string.Format("蓄力：下一招的伤害提高{0}%",buffData.buffParams[0]*100);
            default:
                return "";
        }
        
    }

    public static void ShowHealEffect(CControler cControler)
    {
        // SelfEffect receives a single comma-separated effect specification string.
        cControler.SelfEffect("HealOnce,2,0.5,0");
    }

    public static void ShowXuliEffect(CControler cControler)
    {
        // The effect object is created once from Resources, parented to rootBone, and cached on
        // the controller. Later calls only reactivate it.
        if (cControler.EffectC4 == null)
        {
            cControler.EffectC4 = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Effect/effect_C4"), cControler.rootBone);
            // Lifts the new instance 0.2 units in world space above where it spawned.
            cControler.EffectC4.transform.position += new Vector3(0f, 0.2f, 0f);
        }
        cControler.EffectC4.SetActive(true);
    }

    /// <summary>
    /// Deactivates without destroying, so ShowXuliEffect can reuse the same instance.
    /// </summary>
    public static void HideXuliEffect(CControler cControler)
    {
        if(cControler.EffectC4 != null)
        {
            cControler.EffectC4.SetActive(false);
        }
    }

    public static void ShowPaiDuEffect(CControler cControler)
    {
        cControler.SelfEffect("effect_C1,2,-0.5,0");
    }
}
