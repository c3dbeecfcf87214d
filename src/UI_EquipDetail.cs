/*
 * Drives the equipment detail panel: SetupEquip fills every widget from a PlayerEquipment and its
 * worn flag, and the button handlers (lock, upgrade, restore, destroy, wear) change that item
 * through GameManager and then call RefreshPack, which reruns SetupEquip and redraws the pack
 * panel. Item changes follow one pattern: RemoveEquipment, change the fields, then GainEquipment
 * with the same worn flag, so GameManager takes the changed item back. The handlers share
 * _equipment and isSuit and assume SetupEquip has supplied an item. Upgrading raises the level
 * within a quality tier for iron; at the tier's top level it moves to the next quality for iron
 * plus blueprints and restarts at level 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_EquipDetail : UIBase
{
    public Button BtnBack;

    public Text Title;
    /// <summary>
    /// 装备Icon
    /// </summary>
    public Image Icon;
    /// <summary>
    /// 装备品质背景
    /// </summary>
    public Image QualityBg;
    /// <summary>
    /// 分解
    /// </summary>
    public Button btnRestore;
    /// <summary>
    /// 销毁
    /// </summary>
    public Button btnDestroy;
    /// <summary>
    /// 锁
    /// </summary>
    public Button btnLock;
    /// <summary>
    /// 穿戴/脱下
    /// </summary>
    public Button btnSuit;
    /// <summary>
    /// 升级/进阶
    /// </summary>
    public Button btnUpgrade;

    /// <summary>
    /// True while the shown item is worn; it is passed as the worn flag to every
    /// RemoveEquipment/GainEquipment pair and flipped by Suit.
    /// </summary>
    bool isSuit;

    /// <summary>
    /// Item on display; it is set to null once destroyed, after which RefreshPack passes null to
    /// SetupEquip, which returns before redrawing.
    /// </summary>
    PlayerEquipment _equipment;
    /// <summary>
    /// 升级/进阶需要的材料数量
    /// </summary>
    public Text UpgradeNum;
    /// <summary>
    /// 锁定的图标
    /// </summary>
    public GameObject LockObject;
    /// <summary>
    /// Flash played after a successful upgrade or advance and hidden again one second later by
    /// CloseMagicBuff.
    /// </summary>
    public ParticleSystem MagicBuff;

    /// <summary>
    /// 目前的属性名称
    /// </summary>
    public Text[] NowParamTexts;
    /// <summary>
    /// 目前的属性数值
    /// </summary>
    public Text[] NowParamNumTexts;
    /// <summary>
    /// 升级的属性名称
    /// </summary>
    public Text[] UpgradeParamTexts;
    /// <summary>
    /// 升级的属性数值
    /// </summary>
    public Text[] UpgradeParamNumTexts;
    /// <summary>
    /// 销毁高等级装备弹出来的提示框
    /// </summary>
    [Header("销毁高等级装备提示框")]
    public GameObject DestroyPop;
    public Text DescText;
    /// <summary>
    /// Cancel and Confirm belong to DestroyPop and get fresh listeners each time DestroyEquip opens
    /// it.
    /// </summary>
    public Button Cancel;
    public Button Confirm;

    /// <summary>
    /// Owned/required blueprint count, filled only on the quality-advance path; needPrintBg and
    /// needPrintIcon show the target quality frame and the blueprint icon.
    /// </summary>
    public Text needPrintText;

    public Image needPrintBg;

    public Image needPrintIcon;
    /// <summary>
    /// 需求铁块
    /// </summary>
    [Header("需求铁块")]
    public RectTransform needIron;
    /// <summary>
    /// 需求图纸
    /// </summary>
    [Header("需求图纸")]
    public RectTransform needBlueprint;
    /// <summary>
    /// 下一级可达到的描述
    /// </summary>
    public Text nextLevelDesText;
    /// <summary>
    /// 升级/进阶
    /// </summary>
    public Text lvUpBtnText;

    /// <summary>
    /// 装备的描述
    /// </summary>
    [Header("装备描述")]
    public Text DesText;
    /// <summary>
    /// 需求材料的描述
    /// </summary>
    [Header("需求材料描述")]
    public Text NeedMatText;

    // 满级显示下一等级 / 需求材料
    public GameObject nextProTitle;
    public GameObject nextProArea;
    public GameObject needMatTitle;
    public GameObject needMatArea;

    /// <summary>
    /// Registers the back button and four action buttons once, when the object is created.
    /// </summary>
    void Awake()
    {
        BtnBack.onClick.AddListener(Back);
        initListener();
    }

    public override void OnView()
    {
        base.OnView();
    }

    public void Back()
    {
        OnDisview();
    }

    /// <summary>
    /// The next-level and required-material sections always show or hide together; they are hidden
    /// when CanLvUp is false.
    /// </summary>
    public void ShowNextAndNeedMat(bool show)
    {
        nextProTitle.SetActive(show);
        nextProArea.SetActive(show);
        needMatTitle.SetActive(show);
        needMatArea.SetActive(show);
    }

    /// <summary>
    /// Redraws the whole panel and stores the item and worn flag for the handlers. The destroy
    /// popup is closed first, so even a null item, which returns at once and leaves the rest
    /// unchanged, closes it.
    /// </summary>
    public void SetupEquip(PlayerEquipment equipment, bool isSuit)
    {
        //一进来先关掉销毁弹框
        DestroyPop.SetActive(false);
        if (equipment == null) return;
        _equipment = equipment;
        this.isSuit = isSuit;
        // The label offers the opposite action: a locked item shows unlock.
        btnLock.GetComponentInChildren<Text>().text = _equipment.isLock ? "解锁" : "锁定";
        //如果可以升级和进阶
        btnUpgrade.gameObject.SetActive(equipment.CanLvUp());
        if (equipment.CanLvUp())
        {
            ShowNextAndNeedMat(true);
            // The tier's top level is the equimentLevel of the last levelSetUps row, so rows must
            // be in ascending level order. E.g. rows for levels 1 to 5 give maxLv 5: an item at
            // level 3 previews level 4, one at level 5 previews the next quality.
            int maxLv = equipment.qualitySetup.levelSetUps[equipment.qualitySetup.levelSetUps.Count - 1].equimentLevel;
            //如果可以升级
            if (equipment.equipmentLevel < maxLv)
            {
                //可以升级
                int nextLevel = equipment.equipmentLevel + 1;

                // Stats of the next level in the same quality tier fill the upgrade column.
                EquipmentData.LevelSetUp nextLevelSetup = equipment.equipmentData.FindLevelSetUp(equipment.qualityLevel, nextLevel);

                SetupEffect(nextLevelSetup, UpgradeParamTexts, UpgradeParamNumTexts);
                needIron.gameObject.SetActive(true);
                needBlueprint.gameObject.SetActive(false);
                //升级显示铁块消耗, 没有图纸
                string color = string.Format("<color={0}>", GameManager.Instance.getEquipMat() >= nextLevelSetup.needIronMat ? "green" : "red");
                // Shows owned/required iron with only the owned count coloured by rich text, e.g.
                // 30 owned of 50 needed renders as <color=red>30</color>/50.
                UpgradeNum.text = string.Format("{0}{1}</color>/{2}", color, GameManager.Instance.getEquipMat(), nextLevelSetup.needIronMat);

                lvUpBtnText.text = "升级";
                //下一级加成
                nextLevelDesText.text = "升级";
                //升级消耗
                NeedMatText.text = "升级材料";
            }
            //不可以升级 , 进品
            else
            {
                // Next quality is the enum value one higher, so this relies on QualityLevel's
                // integer values being consecutive.
                QualityLevel qualityLv = (QualityLevel)((int)equipment.qualityLevel + 1);

                //下一品阶属性
                EquipmentData.QualitySetup nextQualitySetup = equipment.equipmentData.FindQualityByLevel(qualityLv);

                // Advancing restarts at the first row of the next tier, so that row's stats are
                // the preview.
                SetupEffect(nextQualitySetup.levelSetUps[0], UpgradeParamTexts, UpgradeParamNumTexts);

                // Advancing costs both iron and blueprints, so both requirement rows are shown.
                needIron.gameObject.SetActive(true);
                needBlueprint.gameObject.SetActive(true);

                //铁块
                string color = string.Format("<color={0}>", GameManager.Instance.getEquipMat() >= nextQualitySetup.upNeedMat ? "green" : "red");
                // Iron for advancing comes from the next tier's upNeedMat, not from a level row.
                UpgradeNum.text = string.Format("{0}{1}</color>/{2}", color, GameManager.Instance.getEquipMat(), nextQualitySetup.upNeedMat);

                //图纸
                int currentBlueprintCount = Singlton<BlueprintManager>.Instance.GetBlueprintCount(equipment.equipmentData.equipmentTpye,
                    nextQualitySetup.qualityLevel);
                // Blueprint count uses the same green/red rule: green once owned reaches the
                // requirement.
                string color2 = string.Format("<color={0}>", currentBlueprintCount >= nextQualitySetup.upNeedBlueprint ? "green" : "red");
                needPrintText.text = string.Format("{0}{1}</color>/{2}", color2, currentBlueprintCount, nextQualitySetup.upNeedBlueprint);

                // Blueprint art for this equipment type at the target quality; the frame sprite is
                // QualityIcon indexed by the target quality's integer value.
                BlueprintQuality blueprintQuality = GameConfigMgr.Instance.blueprintData
                    .FindBlueprintQuality(equipment.equipmentData.equipmentTpye, nextQualitySetup.qualityLevel);
                //进阶消耗
                needPrintBg.sprite = GameConfigMgr.Instance.gameConfig.QualityIcon[(int)nextQualitySetup.qualityLevel];
                needPrintIcon.sprite = blueprintQuality.Icon;


                lvUpBtnText.text = "进阶";
                //下一级加成
                nextLevelDesText.text = "进阶";
                //升级消耗
                NeedMatText.text = "进阶材料";
            }
        }
        else
        {
            // No further upgrade: requirement sections are hidden, while the current stats and
            // other fields below are still filled.
            ShowNextAndNeedMat(false);
        }

        LockObject.SetActive(_equipment.isLock);
        // Current stats always come from the item's present levelSetup.
        SetupEffect(equipment.levelSetup, NowParamTexts, NowParamNumTexts);
        btnSuit.GetComponentInChildren<Text>().text = isSuit ? "卸下" : "装备";

        // Levels above 1 append a suffix from NUM_TO_CHAR_MAP at index level minus one, so level 2
        // reads entry 1; level 1 shows the bare name.
        Title.text = equipment.qualitySetup.equipmentName + (equipment.equipmentLevel > 1 ? string.Format("({0}阶)", EquipmentHelper.NUM_TO_CHAR_MAP[equipment.equipmentLevel - 1]) : "");
        QualityBg.sprite = equipment.getQualitySprite();

        Icon.sprite = equipment.qualitySetup.icon;

        DesText.text = equipment.qualitySetup.description;
    }
    /// <summary>
    /// 设置加成效果数值
    /// </summary>
    void SetupEffect(EquipmentData.LevelSetUp equip, Text[] paramInfo, Text[] numInfo)
    {
        // Always walks five rows, so paramInfo and numInfo need at least five entries; each row is
        // cleared first and rows past the effect count stay blank.
        for (int i = 0; i < 5; i++)
        {
            Text paramText = paramInfo[i].GetComponent<Text>();
            paramText.text = "";
            numInfo[i].text = "";
            if (i < equip.equipmentEffects.Count)
            {
                string desc = EquipmentHelper.GetEquipmentEffectStr(equip.equipmentEffects[i]);
                if (desc != "")
                {
                    // The effect string holds name and value split at a comma, e.g. "Attack,+10"
                    // puts "Attack" in the name text and "+10" in the value text; an empty string
                    // leaves the row blank.
                    string[] strs = desc.Split(new char[] { ',' });
                    paramText.text = strs[0];
                    numInfo[i].text = strs[1];
                }
            }
        }
    }

    void initListener()
    {
        btnRestore.onClick.AddListener(Restore);
        btnDestroy.onClick.AddListener(DestroyEquip);
        btnLock.onClick.AddListener(Lock);
        btnUpgrade.onClick.AddListener(Upgrade);
    }

    /// <summary>
    /// Toggles whether the item is worn. Taking it off moves it from worn to pack; putting it on
    /// first moves any item of the same equipment type returned by the player's CEquipment back to
    /// the pack, then moves this one from pack to worn.
    /// </summary>
    public void Suit()
    {
        Debug.Log(string.Format("装备被点击 {0}", isSuit));
        //如果被装备了
        if (isSuit)
        {
            GameManager.Instance.RemoveEquipment(_equipment, true);
            GameManager.Instance.GainEquipment(_equipment, false);
        }
        //如果未被装备
        else
        {
            //卸下之前的
            PlayerEquipment oldEquip = BattleManager.Instance.playerCtl.GetComponent<CEquipment>().GetPlayerEquipment(_equipment.equipmentData.equipmentTpye);
            if (oldEquip != null)
            {
                GameManager.Instance.RemoveEquipment(oldEquip, true);
                GameManager.Instance.GainEquipment(oldEquip, false);
            }
            //装备被点击的
            GameManager.Instance.RemoveEquipment(_equipment, false);
            GameManager.Instance.GainEquipment(_equipment, true);
        }
        // The flip comes before RefreshPack so the redraw and the wear button label match the new
        // state; the panel then closes.
        isSuit = !isSuit;
        RefreshPack();
        Back();
    }

    /// <summary>
    /// Resets a non-White item to White quality after a completed rewarded ad and grants its
    /// recycle material; White items, or no ad available, change nothing.
    /// </summary>
    public void Restore()
    {
        if (_equipment.qualityLevel == QualityLevel.White)
        {
            Debug.LogWarning(_equipment.qualitySetup.equipmentName + " level is last can not restore");
            return;
        }
        else if (GDTAD.couldShow())
        {
            // Runs when the ad ends and acts only on a completed view. Quality changes between
            // Remove and Gain so the item returns at White quality with its level unchanged.
            GDTAD.ADFinishCallBack = (adComplete) =>
            {
                if (!adComplete) return;
                GameManager.Instance.RemoveEquipment(_equipment, isSuit);
                GameManager.Instance.GainEquipMat(_equipment.qualitySetup.recyleMat);
                _equipment.qualityLevel = QualityLevel.White;
                GameManager.Instance.GainEquipment(_equipment, isSuit);
                RefreshPack();
            };
            GDTAD.ShowReward("equip_restore");
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Destroys the item for iron unless it is locked. Items above Green ask for confirmation;
    /// others go at once for their recyleMat. Both paths clear _equipment, refresh, open UI_Pack to
    /// show the iron gained, and close this panel.
    /// </summary>
    public void DestroyEquip()
    {
        if (_equipment.isLock)
        {
            Utils.ShowSignPopups2("装备已锁定");
            return;
        }
        int matCount = 0;
        //如果被回收的装备的品质是 绿品以上
        if (_equipment.qualityLevel > QualityLevel.Green)
        {
            DestroyPop.SetActive(true);
            DescText.text = _equipment.qualitySetup.equipmentName + "\n是高等级装备, 是否回收?";
            //弹出框关闭
            Cancel.onClick.RemoveAllListeners();
            //弹出框中的确定按键
            Confirm.onClick.RemoveAllListeners();
            // Listeners were removed just before, so reopening the popup never stacks a second
            // handler onto Cancel or Confirm.
            Cancel.onClick.AddListener(() =>
            {
                DestroyPop.SetActive(false);
            });
            Confirm.onClick.AddListener(() =>
            {
                GameManager.Instance.RemoveEquipment(_equipment, isSuit);
                matCount = 0;
                // Refund adds, for every quality value from 0 up to the item's, that tier's
                // upNeedMat plus needIronMat of rows 0 to level-1. E.g. quality value 2 at level 3
                // adds three upNeedMat values and nine level rows.
                for (int q = 0; q <= (int)_equipment.qualityLevel; q++)
                {
                    EquipmentData.QualitySetup quality = _equipment.equipmentData.FindQualityByLevel((QualityLevel)q);
                    matCount += quality.upNeedMat;

                    for (int lv = 1; lv <= _equipment.equipmentLevel; lv++)
                    {
                        // The rows of levelSetUps start at level 1, so level lv is row lv - 1.
                        matCount += quality.levelSetUps[lv - 1].needIronMat;
                    }
                }
                Debug.Log("回收铁块数量 = " + matCount);

                // Cleared before RefreshPack, whose SetupEquip call then returns early on null.
                _equipment = null;
                RefreshPack();

                UIMgr.Instance.OpenUI<UI_Pack>("UI_Pack").ShowSteelEffect(matCount);

                Back();
            });
        }
        //如果是普通装备
        else
        {
            GameManager.Instance.RemoveEquipment(_equipment, isSuit);
            // recyleMat is read before the field is cleared on the next line.
            matCount = _equipment.qualitySetup.recyleMat;

            _equipment = null;
            RefreshPack();

            UIMgr.Instance.OpenUI<UI_Pack>("UI_Pack").ShowSteelEffect(matCount);

            Back();
        }
    }

    /// <summary>
    /// Flips the lock flag with the same remove-change-gain sequence; the button is disabled only
    /// while this synchronous call runs.
    /// </summary>
    public void Lock()
    {
        //为了不会点击过多
        btnLock.interactable = false;
        GameManager.Instance.RemoveEquipment(_equipment, isSuit);
        _equipment.setLock(!_equipment.isLock);
        GameManager.Instance.GainEquipment(_equipment, isSuit);
        RefreshPack();
        btnLock.interactable = true;
    }

    /// <summary>
    /// Mirrors SetupEquip's branch: below the tier's top level it spends iron for one level; at the
    /// top it spends blueprints and iron for the next quality at level 1. A shortage shows a popup
    /// instead. Flash, sound and the daily mission counter run only on success; RefreshPack runs
    /// whenever CanLvUp holds.
    /// </summary>
    public void Upgrade()
    {
        //为了不会点击过多
        btnUpgrade.interactable = false;
        //如果可以升级和进阶
        bool effect = false;
        if (_equipment.CanLvUp())
        {
            int maxLv = _equipment.qualitySetup.levelSetUps[_equipment.qualitySetup.levelSetUps.Count - 1].equimentLevel;
            //如果可以升级
            if (_equipment.equipmentLevel < maxLv)
            {

                //可以升级
                int nextLevel = _equipment.equipmentLevel + 1;
                // Only a true result from CostEquipMat for this level's needIronMat leads to the
                // level change.
                EquipmentData.LevelSetUp nextLevelSetup = _equipment.equipmentData.FindLevelSetUp(_equipment.qualityLevel, nextLevel);
                //花费铁块
                if (GameManager.Instance.CostEquipMat(nextLevelSetup.needIronMat))
                {
                    GameManager.Instance.RemoveEquipment(_equipment, isSuit);
                    _equipment.equipmentLevel = nextLevel;
                    GameManager.Instance.GainEquipment(_equipment, isSuit);
                    //升级了为了闪光
                    effect = true;

                    // 强化装备
                    Dictionary<string, object> customData = new Dictionary<string, object>{
                        {"equipment_type", _equipment.equipmentData.equipmentTpye.ToString()},
                        {"equipment_identity", _equipment.equipmentData.Identity},
                        {"equipment_quality", _equipment.qualityLevel.ToString()},
                        {"equipment_level", _equipment.equipmentLevel},
                        {"intensify_type", "intensify"}
                    };
                    // Reports equipment_intensify with type, identity, quality, new level and
                    // intensify_type "intensify".
                    Tea.onEvent("equipment_intensify", customData);
                }
                //如果铁块不够
                else
                {
                    //提示铁块不足
                    Utils.ShowSignPopups2("铁块不足");
                }
            }
            //不可以升级 , 进品
            else
            {
                // Target quality is one enum step above the current one, as in SetupEquip.
                QualityLevel qualityLv = _equipment.qualityLevel + 1;

                //下一品阶属性
                EquipmentData.QualitySetup nextQualitySetup = _equipment.equipmentData.FindQualityByLevel(qualityLv);
                //判断 图纸是否足够
                if (Singlton<BlueprintManager>.Instance.CanCostBlueprint(_equipment.equipmentData.equipmentTpye,
                    nextQualitySetup.qualityLevel, nextQualitySetup.upNeedBlueprint))
                {
                    //消耗铁块
                    if (GameManager.Instance.CostEquipMat(nextQualitySetup.upNeedMat))
                    {
                        //消耗图纸
                        Singlton<BlueprintManager>.Instance.CostBlueprint(_equipment.equipmentData.equipmentTpye,
                            nextQualitySetup.qualityLevel, nextQualitySetup.upNeedBlueprint);
                        // Blueprints are deducted only after CostEquipMat succeeds; then quality
                        // rises one step and the level restarts at 1.
                        GameManager.Instance.RemoveEquipment(_equipment, isSuit);
                        _equipment.qualityLevel = qualityLv;
                        _equipment.equipmentLevel = 1;
                        GameManager.Instance.GainEquipment(_equipment, isSuit);
                        //升级了为了闪光
                        effect = true;

                        //更新UI
                        _ = UIMgr.Instance.OpenUI<UI_Pack>("UI_Pack");
                        Debug.Log("进阶成功");

                        // 强化装备
                        Dictionary<string, object> customData = new Dictionary<string, object>{
                        {"equipment_type", _equipment.equipmentData.equipmentTpye.ToString()},
                        {"equipment_identity", _equipment.equipmentData.Identity},
                        {"equipment_quality", _equipment.qualityLevel.ToString()},
                        {"equipment_level", _equipment.equipmentLevel},
                        {"intensify_type", "advance"}
                    };
                        // Same event as a level-up, with intensify_type "advance" and level 1.
                        Tea.onEvent("equipment_intensify", customData);
                    }
                    //铁块不足
                    else
                    {
                        //提示铁块不足
                        Utils.ShowSignPopups2("铁块不足");
                    }
                }
                //图纸不足
                else
                {
                    //提示图纸不足 提示图纸获取 相关信息
                    Utils.ShowSignPopups2("图纸不足");
                }
            }

            if (effect)
            {
                // A flash still running from a recent upgrade is restarted and its pending hide
                // rescheduled, so it always ends one second after the latest upgrade.
                if (!MagicBuff.gameObject.activeInHierarchy)
                {
                    MagicBuff.gameObject.SetActive(true);
                    MagicBuff.Play();
                    Invoke("CloseMagicBuff", 1f);
                }
                else
                {
                    MagicBuff.Stop();
                    MagicBuff.Play();
                    CancelInvoke("CloseMagicBuff");
                    Invoke("CloseMagicBuff", 1f);
                }
                MonoSinglton<SoundMgr>.Instance.PlaySound("blocking");

                // Counts each successful upgrade or advance toward the EnhanceEquipment daily
                // mission.
                MonoSinglton<DailyMissionManager>.Instance.UpdateMissionCounter(DailyMissionType.EnhanceEquipment);
            }
            RefreshPack();
        }
        //为了不会点击过多
        btnUpgrade.interactable = true;
    }

    /// <summary>
    /// Called by name through Invoke, so renaming it stops the flash from hiding.
    /// </summary>
    public void CloseMagicBuff()
    {
        MagicBuff.gameObject.SetActive(false);
    }

    /// <summary>
    /// 刷新门派/背包
    /// </summary>
    public void RefreshPack()
    {
        // Redraws this panel first, then the hero and pack views of the UI_Pack found by name.
        SetupEquip(_equipment, isSuit);
        UIMgr.Instance.FindUI<UI_Pack>("UI_Pack").SetUpHero();
        UIMgr.Instance.FindUI<UI_Pack>("UI_Pack").SetUpPack();
    }
}
