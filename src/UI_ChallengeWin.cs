/*
 * Shows the reward window after a won challenge, in one of two forms. ShowEquip fills in the name,
 * quality frame, icon and effect list for one equipment piece, and grants it only when BtnGet is
 * pressed. ShowResult shows a blueprint and/or iron reward and grants both while they are
 * displayed. Both paths end the same way on BtnGet: reopen the challenge manager, close this
 * window, then call the optional callback. OnDisview clears the listeners either method added, so
 * each display wires BtnGet afresh.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UI_ChallengeWin : UIBase
{
    public override void OnView()
    {
        base.OnView();
    }
    public Text EquipName;
    public Image BGQuality;
    public Image EquipIcon;
    public Text EquipInfo;
    public Button BtnGet;

    /// <summary>
    /// Name colours by quality, indexed by the integer value of the quality level, so only levels 0
    /// to 4 have a colour.
    /// </summary>
    private Color[] qualityColor = new Color[] { new Color(217 / 255f, 207 / 255f, 190 / 255f),
        new Color(131 / 255f, 233 / 255f, 157 / 255f),
        new Color(85 / 255f, 174 / 255f, 220 / 255f),
        new Color(205 / 255f,97 / 255f,226 / 255f),
        new Color(255 / 255f,213 / 255f,44 / 255f),
    };

    public void ShowEquip(PlayerEquipment equipment, Action GetCB = null)
    {
        EquipName.color = qualityColor[(int)equipment.qualityLevel];
        EquipName.text = equipment.qualitySetup.equipmentName;
        BGQuality.sprite = equipment.getQualitySprite();
        EquipIcon.sprite = equipment.qualitySetup.icon;

        // Effect lines are joined with newlines, with none before the first line; with no effects
        // the text stays empty.
        string strInfo = "";
        foreach (EquipmentData.EquipmentEffect effect in equipment.levelSetup.equipmentEffects)
        {
            if (strInfo != "")
            {
                strInfo += "\n";
            }
            strInfo += EquipmentHelper.GetEquipmentEffectStr(effect);
        }

        // Commas in the joined effect text are shown as spaces.
        string dd = strInfo.Replace(',', ' ');
        EquipInfo.text = dd;

        BtnGet.onClick.AddListener(() =>
        {
            MonoSinglton<GameManager>.Instance.GainEquipment(equipment);

            MonoSinglton<UIMgr>.Instance.OpenUI<UI_ChallengeManager>("UI_ChallengeManager").ChallengeWin();
            MonoSinglton<UIMgr>.Instance.CloseUI(this.Identity);
            GetCB?.Invoke();
        });
    }

    public RectTransform blueprintRect;
    public Text blueprintNum;

    public RectTransform ironRect;
    public Text ironNum;

    public void ShowResult(string blueprint, int ironCount, Action GetCB = null)
    {
        blueprintRect.gameObject.SetActive(false);
        ironRect.gameObject.SetActive(false);
        // blueprint is read as three '#'-separated fields: equipment type name, quality name and
        // count, e.g. "<type>#<quality>#3" gives 3 blueprints. Enum.Parse and int.Parse throw on
        // names or numbers that do not match, and an empty string skips the blueprint reward.
        if (blueprint != "")
        {
            string[] splitCount = blueprint.Split('#');
            EquipmentData.EquipmentTpye equipmentType = (EquipmentData.EquipmentTpye)Enum.Parse(typeof(EquipmentData.EquipmentTpye), splitCount[0]);
            QualityLevel quality = (QualityLevel)Enum.Parse(typeof(QualityLevel), splitCount[1]);
            int num = int.Parse(splitCount[2]);
            BlueprintQuality blueprintData = MonoSinglton<GameConfigMgr>.Instance.blueprintData.FindBlueprintQuality(equipmentType, quality);
            BGQuality.sprite = MonoSinglton<GameConfigMgr>.Instance.gameConfig.QualityIcon[(int)quality];
            EquipIcon.sprite = blueprintData.Icon;
            blueprintNum.text = blueprintData.Name + " x" + num;
            blueprintRect.gameObject.SetActive(true);

            // Granted here, while the result is displayed, not on the button press.
            Singlton<BlueprintManager>.Instance.GainBlueprint(equipmentType, quality, num);
        }

        // Zero or negative counts leave the iron row hidden and grant nothing.
        if (ironCount > 0)
        {
            ironNum.text = "铁块 x" + ironCount;
            ironRect.gameObject.SetActive(true);

            MonoSinglton<GameManager>.Instance.GainEquipMat(ironCount);
        }

        BtnGet.onClick.AddListener(() =>
        {
            MonoSinglton<UIMgr>.Instance.OpenUI<UI_ChallengeManager>("UI_ChallengeManager").ChallengeWin();
            MonoSinglton<UIMgr>.Instance.CloseUI(this.Identity);
            GetCB?.Invoke();
        });
    }

    public override void OnDisview()
    {
        base.OnDisview();
        // Clears the listeners added by ShowEquip or ShowResult, so the next display starts with a
        // single handler.
        BtnGet.onClick.RemoveAllListeners();
    }
}
