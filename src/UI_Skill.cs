/*
 * Runs one draggable skill icon in a slot-based skill interface with a storage area, an equipment
 * area, a trash can and a separate challenge mode. SetInfo fills the icon from a SkillGroup. The
 * drag handlers lift the icon onto the screen's root panel and track what lies under the pointer.
 * On release, HandleEndDrag picks a move, swap, merge or recycle from the tags of the drop target
 * and of HostSlot, calls the storage and equipment managers, and then snaps the icon back to
 * whatever HostSlot is at that point. The shared flags isDestroy, isFlying and canDrag gate every
 * drag step and the snap-back. Tween-driven fly, shake, show and destroy animations run on
 * unscaled time.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One instance per skill icon; the pointer interfaces make the EventSystem call the drag and click
/// handlers below.
/// </summary>
public class UI_Skill : MonoBehaviour, IDragHandler, IEventSystemHandler, IBeginDragHandler, IEndDragHandler, IPointerClickHandler
{
    public UnityEngine.UI.Image RaycastImage;
    public RectTransform rectTrans;
    public UnityEngine.UI.Image Icon;
    public UnityEngine.UI.Image NameBg;
    public UnityEngine.UI.Text NameText;
    public UnityEngine.UI.Text SkillTypeName;
    public UnityEngine.UI.Image LvBg;
    public UnityEngine.UI.Text LvText;
    public UnityEngine.UI.Image CurBg;
    public GameObject SkillNum;
    public RectTransform DetailDesRect;
    public UnityEngine.UI.Text DetailDesText;
    /// <summary>
    /// World units per second for FlyTo; the flight time is the distance divided by this value.
    /// </summary>
    public float FlySpeed = 1f;
    /// <summary>
    /// Set to false by SetInfo when Level is 0, and otherwise changed only through SetCanDrag; all
    /// three drag handlers return early while it is false.
    /// </summary>
    private bool canDrag = true;
    /// <summary>
    /// The object the pointer raycast last hit during a drag, refreshed on every OnDrag and again
    /// on OnEndDrag; HandleEndDrag branches on its tag.
    /// </summary>
    private GameObject currentOverlayObj;

    #region 外部方法
    public void SetHost(RectTransform Host)
    {
        // HandleEndDrag parses this slot's name as an integer index and Reset2Host parents the
        // icon to it, so a slot passed in here needs a numeric name.
        HostSlot = Host;
    }

    public bool isDraging { get; private set; }

    public void SetCanDrag(bool canDrag)
    {
        this.canDrag = canDrag;
    }

    #endregion
    #region 成员属性
    /// <summary>
    /// Shown in LvText and compared with the player's buy level when recycling; in challenge mode
    /// it holds the star level instead of the group level.
    /// </summary>
    public int Level;
    public SkillGroupData.GroupType groupType;
    /// <summary>
    /// Only set in challenge mode, as groupLv - 1, and later used by ShowDetailDes to look up star
    /// and skill data.
    /// </summary>
    public int groupIndex;
    public RectTransform HostSlot;

    /// <summary>
    /// Chooses which root panel the icon is lifted onto while dragging and which end-of-drag
    /// handler runs.
    /// </summary>
    public bool isChallenge;
    #endregion

    #region 初始化
    public void SetInfo(SkillGroup skillGroup, int groupLv, bool isChallenge = false)
    {

        this.isChallenge = isChallenge;

        // The group's current skill is the default; challenge mode below replaces it with the
        // entry at groupIndex.
        SkillData data = skillGroup.GetCurrentSkill();
        Icon.sprite = skillGroup.GetCurrentIcon();
        Level = groupLv;
        LvBg.gameObject.SetActive(true);
        // Picks the level badge sprite by mode, but in challenge mode the badge is hidden again a
        // few lines further down.
        LvBg.sprite = Resources.Load("UI/" + (isChallenge ? "Skill/UI_skill_icon_star" : "UI_NumFrame_gongfu"), typeof(Sprite)) as Sprite;

        SkillNum.gameObject.SetActive(false);

        if (isChallenge)
        {
            LvBg.gameObject.SetActive(false);
            // Group levels count from 1 and indices from 0, so groupLv 3 selects index 2.
            groupIndex = groupLv - 1;
            data = skillGroup.GetSkillDataOrDefault(groupIndex);
            SkillGroupData.SingleSkillData singleData = skillGroup.GetSingleSkillData(groupIndex);
            Icon.sprite = skillGroup.GetIcon(groupIndex);

            skillGroup.CheckMaxLevel(groupLv);
            Level = skillGroup.GetStarLevel(groupIndex);


            SkillNum.gameObject.SetActive(false);

        }

        // The object name becomes the skill identity; PlayMergeEffect, CheckGuide, the A11 guide
        // checks and onGainSkill all read it later.
        transform.name = data.identity;
        NameText.text = data.skillName;
        SkillTypeName.text = data.skillTypeName;

        if (Level == 0)
        {
            // A level-0 icon can't be dragged, and nothing in SetInfo re-enables dragging for a
            // later non-zero level.
            canDrag = false;
        }

        LvText.text = Level.ToString();
        this.groupType = (SkillGroupData.GroupType)skillGroup.groupType;
    }
    #endregion

    #region UI拖拽--UGUI事件
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (isDestroy || isFlying || !canDrag) //碎片或正在飞行状态下不能拖拽//不能拖拽禁用了
            return;

        //显示动画没结束的情况下又拖拽了，还原图标大小
        if (inShowAnima)
        {
            // A show animation may still be scaling the icon, so it is stopped and the scale reset
            // before the icon follows the pointer.
            Icon.transform.DOKill();
            Icon.transform.localScale = Vector3.one;
        }

        HideMergeEffect();     //关闭融合时的光效
        HideDetailDes();
        isDraging = true;      //正在拖拽状态
        // With raycasts off, the pointer raycast passes through the dragged icon and reports the
        // slot or icon underneath, which OnDrag and OnEndDrag store in currentOverlayObj.
        RaycastImage.raycastTarget = false; //开启穿透
        RectTransform skUI;
        if (isChallenge)
            skUI = MonoSinglton<UIMgr>.Instance.FindUI<UI_ChallengeMode>("UI_ChallengeMode").GetComponent<RectTransform>(); //获取Main界面的节点
        else
            skUI = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main").GetComponent<RectTransform>();

        // Reparenting to the panel root keeps the icon drawn above the slots while it moves;
        // Reset2Host later puts it back under a slot.
        transform.SetParent(skUI);
      
        NameBg.gameObject.SetActive(false);
        LvBg.gameObject.SetActive(false);

    }//end

    public void OnDrag(PointerEventData eventData)
    {
        if (isDestroy || isFlying || !canDrag) //碎片或正在飞行状态下不能拖拽//不能拖拽禁用了
            return;
        // The icon follows the world point of the current raycast hit rather than the raw screen
        // position.
        rectTrans.position = eventData.pointerCurrentRaycast.worldPosition;
        currentOverlayObj = eventData.pointerCurrentRaycast.gameObject;//获取拖拽到的物体

    }//end

    public void OnEndDrag(PointerEventData eventData)
    {
        if (isDestroy || isFlying || !canDrag) //碎片或正在飞行状态下不能拖拽//不能拖拽禁用了
            return;


        currentOverlayObj = eventData.pointerCurrentRaycast.gameObject; //获取拖拽到的物体
        // Raycasts are restored here before HandleEndDrag runs, so the icon can be dropped on
        // again once it settles.
        RaycastImage.raycastTarget = true;
        NameBg.gameObject.SetActive(false);

        // The level badge is shown again only outside challenge mode, because SetInfo keeps it
        // hidden in challenge mode.
        if (!isChallenge)
            LvBg.gameObject.SetActive(true);

        HandleEndDrag();

        // This is cleared only after HandleEndDrag finishes, so the manager calls made there still
        // see the icon as dragging.
        isDraging = false; //拖拽状态为false
     
     
       
    }//end

    private void HandleEndDrag()
    {
        // A drop onto nothing the raycast can hit sends the icon back to its slot.
        if (currentOverlayObj == null)
        {
            Reset2Host(); //拖拽的时候不是UI图标就原路返回
            return;
        }

        if (isChallenge)
        {
            HandleEndDragForChallenge();
            return;
        }


        // Every branch below talks to the storage (ui_Shortage) and equipment (ui_Equipement)
        // managers of the main screen.
        UI_Main ui_Main = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
      


        //在这里进行合并功能检查
        if (currentOverlayObj.tag == "TrashCan")
        {
           
            //针对垃圾桶的拖拽
            if (HostSlot.tag == "ShortageSlot") //仓库区的拖拽
            {//拖拽回收                         
                // Icons three or more levels above the player's buy level need confirmation before
                // they are recycled. For example, Level 6 with buyLevel 3 opens the dialog, while
                // Level 5 recycles at once. Only storage icons are recycled; an equipped icon
                // dropped on the trash just snaps back.
                if (this.Level - MonoSinglton<GameManager>.Instance.GetPlayerData().buyLevel >= 3) //要高化成目前的购买等级 + 3 级
                {

                    // The dialog answers asynchronously, so the return below skips the final
                    // Reset2Host, and the icon stays where it was dropped until the callback runs.
                    MonoSinglton<UIMgr>.Instance.OpenUI<UI_TrashConfrim>("UI_TrashConfrim").confrimCb = new Action<bool>(b => {

                        if (b) //继续丢弃的执行逻辑 
                        {
                            // The slot is freed before the refund and the fly-off, so the icon no
                            // longer belongs to storage while it animates away.
                            ui_Main.ui_Shortage.RemoveFromShortage(int.Parse(HostSlot.name));

                            //获得金钱
                            int playerLv = MonoSinglton<GameManager>.Instance.GetPlayerData().buyLevel;
                            BuyConfigTable.BuyConfigData buyConfigdata = MonoSinglton<GameConfigMgr>.Instance.FindBuyData(playerLv); //获取配置表
                            if (buyConfigdata != null)
                            {
                                //5折 在当前槽位上  
                                double awardmoney = 0.5 * buyConfigdata.BuyCost * System.Math.Pow(2, this.Level - playerLv);
                                // The refund doubles with each level above the buy level. For
                                // example, BuyCost 100, Level 5 and buyLevel 3 give 0.5 * 100 *
                                // 2^2 = 200.
                                MonoSinglton<GameManager>.Instance.GainMoney(awardmoney);//回收金币
                                Debug.Log("回收金钱 = " + awardmoney);
                            }

                            // FlyTo sets isFlying at once, which makes any Reset2Host during the
                            // flight do nothing; after landing the icon shrinks over 0.5 s and is
                            // destroyed.
                            FlyTo(currentOverlayObj.transform.position, () => {
                                //飞行完毕直接销毁
                                isDestroy = true;
                                transform.DOScale(0, 0.5f).SetUpdate(true).OnComplete(() => {
                                    this.DestoryUISkill();//销毁自身
                                });
                            });

                        }
                        else
                        {
                            Reset2Host();
                        }

                    });// ====================================================================end
                    return;
                     
                }
                else
                {
                    // The same recycle steps as the confirmed path, without the dialog.
                    ui_Main.ui_Shortage.RemoveFromShortage(int.Parse(HostSlot.name));

                    //获得金钱
                    int playerLv = MonoSinglton<GameManager>.Instance.GetPlayerData().buyLevel;
                    BuyConfigTable.BuyConfigData buyConfigdata = MonoSinglton<GameConfigMgr>.Instance.FindBuyData(playerLv); //获取配置表
                    if (buyConfigdata != null)
                    {
                        //5折 在当前槽位上
                        double awardmoney = 0.5 * buyConfigdata.BuyCost * System.Math.Pow(2, this.Level - playerLv);
                        MonoSinglton<GameManager>.Instance.GainMoney(awardmoney);
                        Debug.Log("回收金钱 = " + awardmoney);
                    }

                    // Because FlyTo has already set isFlying, the Reset2Host at the end of this
                    // method returns without moving the icon.
                    FlyTo(currentOverlayObj.transform.position, () => {
                        //飞行完毕直接销毁
                        isDestroy = true;
                       transform.DOScale(0, 0.5f).SetUpdate(true).OnComplete(() => {
                            this.DestoryUISkill();//销毁自身
                        });
                    });

                }
               
            }
            //针对垃圾桶的拖拽
        }//end else if(currentOverlayObj.tag == "TrashCan")
        else if (currentOverlayObj.tag == "LockedEquipSlot")  //装备区未解锁的格子
        {
            //什么都不做        
        }
        else if (currentOverlayObj.tag == "ShortageSlot")//仓库格子
        {

            if (HostSlot.tag == "ShortageSlot") //仓库格子拖拽
            {
                // Both indices come from slot object names; the storage manager swaps the contents
                // of the two slots.
                ui_Main.ui_Shortage.SwitchShortage(int.Parse(HostSlot.name), int.Parse(currentOverlayObj.name));
            }
            else if (HostSlot.tag == "EqupeSlot")
            {
                //装备区技能拖拽到了仓库格子

                ui_Main.ui_Equipement.UnequipSkill(int.Parse(HostSlot.name));  //现将装备区原来的UI丢弃
                // Unequip comes first so the equipment slot is empty before this icon is added to
                // the storage slot.
                ui_Main.ui_Shortage.AddToShortage(int.Parse(currentOverlayObj.name), this); //然后将当前Ui放入当前的仓库格子

            }



        }
        else if (currentOverlayObj.tag == "EqupeSlot")//装备区格子
        {
            if (HostSlot.tag == "EqupeSlot")
            {
                ui_Main.ui_Equipement.SwitchEquip(int.Parse(HostSlot.name), int.Parse(currentOverlayObj.name));
            }
            else if (HostSlot.tag == "ShortageSlot") //仓库区的拖拽
            {
                // Moving from storage into equipment only happens when the target equipment slot
                // is empty; otherwise the icon snaps back.
                if (ui_Main.ui_Equipement.isSlotEmpty(int.Parse(currentOverlayObj.name)))
                {
                    ui_Main.ui_Shortage.RemoveFromShortage(int.Parse(HostSlot.name));
                    ui_Main.ui_Equipement.EquipSkill(int.Parse(currentOverlayObj.name), this);
                    // Icons whose name contains A11 notify whichever of the two guide screens is
                    // open that an equip happened.
                    if (name.Contains("A11"))
                    {
                        UI_Guide1 ui_guide = MonoSinglton<UIMgr>.Instance.FindUI<UI_Guide1>("UI_Guide1");
                        if (ui_guide != null)
                        {
                            ui_guide.onEquip();
                        }
                        UI_Guide3 ui_guide3 = MonoSinglton<UIMgr>.Instance.FindUI<UI_Guide3>("UI_Guide3");
                        if (ui_guide3 != null)
                        {
                            ui_guide3.onEquip();
                        }
                    }

                }
            }
        }//end else if(currentOverlayObj.tag == "EqupeSlot")//装备格子
        else if (currentOverlayObj.tag == "SkillUI")//技能图标
        {//（最为复杂的逻辑）
            // True only when the auto-merge rest time is exactly 0; storage-to-storage merges are
            // tried only then.
            bool inAutoMergeingTime = (MonoSinglton<GameManager>.Instance.GetAutoMergeRestTime() == 0);
            // The icon under the pointer; its HostSlot tag tells whether it sits in storage or in
            // equipment.
            UI_Skill targetSkill = currentOverlayObj.GetComponent<UI_Skill>(); //进入前动态绑定

            if (HostSlot.tag == "EqupeSlot")
            {
                if (targetSkill.HostSlot.tag == "EqupeSlot")  //如果目标栏是装备区（装备格子 ）
                {
                    //之前是什么：装备区
                    //之后是什么：装备区

                    int hostIndex = int.Parse(HostSlot.name);
                    // A dropped-on icon is a child of its slot, so the index comes from the
                    // parent's name rather than the icon's own name.
                    int targetIndex = int.Parse(currentOverlayObj.transform.parent.name);
                    //触发装备区--装备区合并逻辑
                    if (!ui_Main.ui_Equipement.MergeSkill(hostIndex, targetIndex, targetIndex))
                    {
                        // A failed merge becomes a plain swap of the two equipment slots.
                        ui_Main.ui_Equipement.SwitchEquip(hostIndex, targetIndex);
                    }
                }
                else //如果目标栏不是装备区
                {
                    //之前是什么：装备区
                    //之后是什么：仓库区
                    int hostIndex1 = int.Parse(HostSlot.name);
                    // Both icons are taken out of their managers first, so a failed merge can put
                    // each one into the other's slot.
                    ui_Main.ui_Equipement.UnequipSkill(hostIndex1);
                    int targetIndex1 = int.Parse(currentOverlayObj.transform.parent.name);
                    ui_Main.ui_Shortage.RemoveFromShortage(targetIndex1);
                    //与仓库区技能合并 以当前拖拽图标为主体进行合并
                    if (!ui_Main.ui_Shortage.MergeSkill(this, currentOverlayObj.GetComponent<UI_Skill>(), targetIndex1))
                    {//没有进行合并 UI图标互换   
                        // No merge happened, so the two icons trade places: the dragged icon goes
                        // into storage and the target goes into equipment.
                        ui_Main.ui_Shortage.AddToShortage(targetIndex1, this);
                        ui_Main.ui_Equipement.EquipSkill(hostIndex1, currentOverlayObj.GetComponent<UI_Skill>());
                        Debug.Log(hostIndex1 + "," + targetIndex1);
                        Debug.Log("仓库区交换");
                    }


                }




            } //装备区拖拽结束
            else if (HostSlot.tag == "ShortageSlot")
            {
                if (targetSkill.HostSlot.tag != "EqupeSlot") //如果目标栏不是装备区
                {
                    //之前是什么：仓库区
                    //之后是什么：仓库区
                    int hostIndex = int.Parse(HostSlot.name);
                    int targetIndex = int.Parse(currentOverlayObj.transform.parent.name);

                    // The merge is attempted only during auto-merge time, because the ||
                    // short-circuits otherwise. A swap follows when the merge is skipped or fails,
                    // but never while a guide is running, in which case the icon just returns to
                    // its slot.
                    if ((!inAutoMergeingTime || !ui_Main.ui_Shortage.MergeSkill(hostIndex, targetIndex, targetIndex)) && !MonoSinglton<GuideManager>.Instance.inGuide)
                    {//交换格子显示
                        ui_Main.ui_Shortage.SwitchShortage(hostIndex, targetIndex);
                    }

                }
                else //如果目标栏是装备区（装备格子 ）
                {
                    //之前是什么：仓库区
                    //之后是什么：装备区
                    int hostIndex = int.Parse(HostSlot.name);
                    // As in the equipment-to-storage case, both icons are detached before the
                    // merge so the swap below can re-add them.
                    ui_Main.ui_Shortage.RemoveFromShortage(hostIndex);
                    int targetIndex = int.Parse(currentOverlayObj.transform.parent.name);
                    ui_Main.ui_Equipement.UnequipSkill(targetIndex);
                    //与装备区技能合并 以当前拖拽图标为主体进行合并
                    if(ui_Main.ui_Equipement.MergeSkill(this, currentOverlayObj.GetComponent<UI_Skill>(), targetIndex))
                    {
                        // A successful equip-area merge of an A11 icon advances the second guide
                        // screen if it is open.
                        if (name.Contains("A11"))
                        {
                            UI_Guide2 ui_guide = MonoSinglton<UIMgr>.Instance.FindUI<UI_Guide2>("UI_Guide2");
                            if (ui_guide != null)
                            {
                                ui_guide.onEquip();
                            }
                        }
                    }
                    else
                    {//没有进行合并 UI图标互换   
                        // The icons trade places: the equipped target goes into the dragged icon's
                        // old storage slot and this icon goes into the equipment slot.
                        ui_Main.ui_Shortage.AddToShortage(hostIndex, currentOverlayObj.GetComponent<UI_Skill>());
                        Debug.Log(hostIndex);
                        ui_Main.ui_Equipement.EquipSkill(targetIndex, this);
                        Debug.Log(targetIndex);
                        Debug.Log("装备区交换"); 
                       
                    }
                }//End else //如果目标栏是装备区
            }//End Else if(HostSlot.tag == "ShortageSlot")

        }//end else if(currentOverlayObj.tag == "SkillUI")
        else if (currentOverlayObj.tag == "BoxUI")//宝箱区
        {
            //什么都不做
        }

        //最后重置
        Reset2Host();
    }

    /// <summary>
    /// Challenge-mode version of the drop rules. It has no trash can and no merging, so every case
    /// is a move or a swap on the challenge screen's managers, followed by the same snap-back.
    /// </summary>
    private void HandleEndDragForChallenge()
    {
        //在这里进行合并功能检查
        UI_ChallengeMode ui_Main = MonoSinglton<UIMgr>.Instance.FindUI<UI_ChallengeMode>("UI_ChallengeMode");
        switch (currentOverlayObj.tag)
        {
            case "ShortageSlot":
                // CompareTag performs the same tag test as the == comparisons used in
                // HandleEndDrag.
                if (HostSlot.CompareTag("ShortageSlot"))
                {
                    ui_Main.ui_Shortage.SwitchShortage(int.Parse(HostSlot.name), int.Parse(currentOverlayObj.name));
                }
                else if (HostSlot.CompareTag("EqupeSlot"))
                {
                    //装备区技能拖拽到了仓库格子

                    ui_Main.ui_Equipement.UnequipSkill(int.Parse(HostSlot.name));  //现将装备区原来的UI丢弃
                    ui_Main.ui_Shortage.AddToShortage(int.Parse(currentOverlayObj.name), this); //然后将当前Ui放入当前的仓库格子
                }
                break;
            case "EqupeSlot":
                if (HostSlot.CompareTag("ShortageSlot"))
                {
                    ui_Main.ui_Shortage.RemoveFromShortage(int.Parse(HostSlot.name));
                     ui_Main.ui_Equipement.EquipSkill(int.Parse(currentOverlayObj.name), this);
                }
                else if (HostSlot.CompareTag("EqupeSlot"))
                {
                    ui_Main.ui_Equipement.SwitchEquip(int.Parse(HostSlot.name), int.Parse(currentOverlayObj.name));
                }
                break;
            case "SkillUI":
                UI_Skill targetUi = currentOverlayObj.GetComponent<UI_Skill>();
                int hostIndex = int.Parse(HostSlot.name);
                // Both indices are parsed before the host's area is checked; int.Parse throws if
                // either slot name isn't numeric.
                int targetIndex = int.Parse(currentOverlayObj.transform.parent.name);

                if (HostSlot.CompareTag("EqupeSlot"))
                {
                    if (targetUi.HostSlot.CompareTag("EqupeSlot"))
                    {
                        ui_Main.ui_Equipement.SwitchEquip(hostIndex, targetIndex);
                    }
                    else
                    {
                        // A level-0 storage icon can't be swapped into equipment, so the dragged
                        // icon just goes back to its slot.
                        if (targetUi.Level == 0)
                        {
                            Reset2Host();
                            return;
                        }
                        // The target is equipped into the dragged icon's old slot and the dragged
                        // icon takes the target's storage slot, which is a cross-area swap.
                        ui_Main.ui_Equipement.UnequipSkill(hostIndex);
                        ui_Main.ui_Equipement.EquipSkill(hostIndex, targetUi);
                        ui_Main.ui_Shortage.RemoveFromShortage(targetIndex);
                        ui_Main.ui_Shortage.AddToShortage(targetIndex, this);
                    }
                }
                else
                {
                    if (HostSlot.CompareTag("ShortageSlot"))
                    {
                        if (targetUi.HostSlot.CompareTag("EqupeSlot"))
                        {
                            // The mirror case: a storage icon dropped on an equipped icon trades
                            // places with it.
                            ui_Main.ui_Shortage.RemoveFromShortage(hostIndex);
                            ui_Main.ui_Shortage.AddToShortage(hostIndex, currentOverlayObj.GetComponent<UI_Skill>());
                            ui_Main.ui_Equipement.UnequipSkill(targetIndex);
                            ui_Main.ui_Equipement.EquipSkill(targetIndex, this);
                        }
                        else
                        {
                            ui_Main.ui_Shortage.SwitchShortage(hostIndex, targetIndex);
                        }
                    }
                }
                break;
        }
        //最后重置
        Reset2Host();
    }

    /// <summary>
    /// Puts the icon back under HostSlot at local position zero. Callers may have changed HostSlot
    /// during the drop, so the icon lands in whatever slot is current at this moment.
    /// </summary>
    private void Reset2Host()
    {
        // A destroyed icon must not be reparented, and a flying one must keep its tween, so both
        // return early.
        if (isDestroy || isFlying) //如果已经销毁，或者正在飞行则不执行
            return;

        if (HostSlot != null)
        {
            transform.SetParent(HostSlot);
            transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Renames and deactivates the icon, then detaches it and clears HostSlot before Unity's
    /// Destroy, which removes the object at the end of the frame; isDestroy blocks further drags
    /// and snap-backs meanwhile.
    /// </summary>
    public void DestoryUISkill()
    {
        this.name = "isDestoried";
        this.gameObject.SetActive(false);
        transform.SetParent(null);
        HostSlot = null;
        UnityEngine.Object.Destroy(this.gameObject);
        isDestroy = true;

    }

    #endregion

    #region 动画-UGUI事件
    /// <summary>
    /// Once true, the drag handlers and Reset2Host ignore this icon; AnimaDestroy and the recycle
    /// path set it before the destroy animation starts.
    /// </summary>
    public bool isDestroy { get; private set; } = false;

    /// <summary>
    /// Jumps the icon to endPos, then moves it by x_offset along x and back (two yoyo loops). A
    /// duration of 0.2 takes 0.4 s in total and ignores timeScale.
    /// </summary>
    Tweener DoAnima(Vector3 endPos, float x_offset, float duration)
    {
        HideMergeEffect();   //同时消掉光效
        this.transform.position = endPos;
        Tweener a;
        a = this.transform.DOMoveX(endPos.x + x_offset, duration).SetLoops(2, LoopType.Yoyo).SetUpdate(true);
        return a;
    }//end

    public void AnimaDestroy(Vector3 endPos,float x_offset, float duration)
    {
        isDestroy = true;
        // isDestroy is set before the shake starts, so the icon can't be dragged while it plays.
        DoAnima(endPos,x_offset,duration).OnComplete(()=> this.DestoryUISkill());
       
    }//end


    #endregion

    #region 飞行-UGUI事件
    /// <summary>
    /// True from the start of FlyTo until its tween completes; it blocks dragging and Reset2Host
    /// during that time.
    /// </summary>
    private bool isFlying;

    public void FlyTo(Vector3 endPos, Action onFinish)
    {

        HideMergeEffect();
        //在飞行动画之前杀死抖动动画，并把角度归0
        Icon.DOKill();
        // Any rotation left by a killed shake tween is cleared so the icon flies upright.
        Icon.rectTransform.localEulerAngles = Vector3.zero;


        isFlying = true;
        float distance = Vector3.Distance(transform.position, endPos);
        // A flight of 3 units at FlySpeed 1 lasts 3 s, so farther targets take proportionally
        // longer.
        float timeNeed = distance / FlySpeed; //假设速度可控 时间需求由距离来决定
        // The tween uses unscaled time, so the flight still finishes when the game is paused at
        // timeScale 0.
        transform.DOMove(endPos, timeNeed).SetUpdate(true).OnComplete(() => {
            isFlying = false;
            if (onFinish != null)
                onFinish();
        });
    }//end


    #endregion

    #region 技能动态显示UGUI----展示动画

    /// <summary>
    /// Set by PlayShowAnima; OnBeginDrag checks it to stop the scale tween before dragging.
    /// </summary>
    public bool inShowAnima { get; private set; }

    /// <summary>
    /// Hides every part of the icon, including its raycast, so a delayed icon is neither visible
    /// nor clickable until Show runs.
    /// </summary>
    private void Hide()
    {
        RaycastImage.enabled = false;
        Icon.gameObject.SetActive(false);
        NameBg.gameObject.SetActive(false);
        LvBg.gameObject.SetActive(false);
        CurBg.gameObject.SetActive(false);
    }

    private void Show()
    {
        // Showing a new icon clears the GameManager's auto-merging animation flag.
        if (MonoSinglton<GameManager>.Instance.inAutoMergingAnima)
            MonoSinglton<GameManager>.Instance.inAutoMergingAnima = false; //当有自动合并的动画的时候 来打断那个动画
        PlayShowAnima(null);
    }

    private void CheckGuide()
    {
        if (name.Contains("A11"))
        {
            UI_Guide1 ui_guide = MonoSinglton<UIMgr>.Instance.FindUI<UI_Guide1>("UI_Guide1");
            if (ui_guide != null)
            {
                // The guide receives the icon's level and its slot index, parsed from the HostSlot
                // name.
                ui_guide.onMerge(Level, int.Parse(HostSlot.name));
            }
            UI_Guide2 ui_guide2 = MonoSinglton<UIMgr>.Instance.FindUI<UI_Guide2>("UI_Guide2");
            if (ui_guide2 != null)
            {
                ui_guide2.onMerge(Level, int.Parse(HostSlot.name));
            }
        }
    }

    public void PlayShowAnima(Action onEnd)
    {
        // All parts are reset first, then only the icon and raycast come back, so the badge stays
        // hidden until onShowAnimaEnd.
        RaycastImage.enabled = false;
        Icon.gameObject.SetActive(false);
        NameBg.gameObject.SetActive(false);
        LvBg.gameObject.SetActive(false);
        CurBg.gameObject.SetActive(false);
        Icon.gameObject.SetActive(true);
        RaycastImage.enabled = true;
        inShowAnima = true;
        // A squash-and-stretch pop: 1.5x wide, then 1.5x tall, then normal size, 0.1 s each, about
        // 0.3 s before onShowAnimaEnd runs.
        Icon.rectTransform.DOScale(new Vector3(1.5f, 1, 1), 0.1f).OnComplete(() => {
            Icon.rectTransform.DOScale(new Vector3(1, 1.5f, 1), 0.1f).OnComplete(() => {
                Icon.rectTransform.DOScale(new Vector3(1, 1, 1), 0.1f).OnComplete(() => {
                    onShowAnimaEnd(onEnd);
                });
            });
        });
    }

    private void onShowAnimaEnd(Action onEnd)
    {
        // The final state after the pop shows the icon and level badge, with the name and
        // current-item backgrounds hidden.
        Icon.rectTransform.localEulerAngles = Vector3.zero;
        Icon.gameObject.SetActive(true);
        NameBg.gameObject.SetActive(false);
        LvBg.gameObject.SetActive(true);
        CurBg.gameObject.SetActive(false);
        if (onEnd != null)
            onEnd();
    }
    #endregion

    #region 技能UGUI之升级可合并特效
    /// <summary>
    /// Effect objects are indexed by the letter found in the icon name.
    /// </summary>
    public GameObject[] mergeEffectTemps; //0表示A级合并特效 1表示B级合并特效 2表示C级合并特效
    private bool playMergeEffect;
    public void PlayMergeEffect() //播放特效
    {
        // The letters are checked in the order A, B, C, so a name containing more than one matches
        // the earliest letter in that order.
        if (name.Contains("A"))
        {
            // Switching off and then on re-activates the effect even when it was already showing.
            mergeEffectTemps[0].gameObject.SetActive(false);
            mergeEffectTemps[0].gameObject.SetActive(true);
        }
        else if (name.Contains("B"))
        {
            mergeEffectTemps[1].gameObject.SetActive(false);
            mergeEffectTemps[1].gameObject.SetActive(true);
        }
        else if (name.Contains("C"))
        {
            mergeEffectTemps[2].gameObject.SetActive(false);
            mergeEffectTemps[2].gameObject.SetActive(true);
        }
        // Update watches this flag and hides the effects once another screen is on top of the main
        // screen.
        playMergeEffect = true;
    }//end

    public void  HideMergeEffect()
    {
        // Called before dragging, flying and shaking, so no merge glow stays on a moving icon.
        foreach (GameObject obj in mergeEffectTemps)
        {
            obj.gameObject.SetActive(false);
            playMergeEffect = false;
        }
    }
    #endregion

    #region 技能UGUI---可以升级状态

    public bool isUsed { get; private set; }
    public void SetUsed(bool used)
    {
    }

    public void DelayUsed()
    {
    }

    public void SetCurrent(bool isCur)
    {
        //合并specialty等级数值一样的技能图标                     
        PlayMergeEffect();
       
    }
    public void OnMerge()
    {
        // Notifies the guide screens through CheckGuide, which acts only for A11 icons.
        CheckGuide();
    }


    #endregion


    #region 技能显示延时UGUI
    public bool delayShow { get; private set; }
    private float showDelayTime;
    private float showDelayTimer;
    public void DelayShow(float Delay)
    {
        // The icon is hidden at once, and Update shows it after Delay seconds.
        this.Hide();                //先藏起来
        showDelayTime = Delay;
        showDelayTimer = 0;
        delayShow = true;

    }//end

    public void Update()
    {
        if (delayShow)
        {
            // Real elapsed time, so the delay is the same at any game speed, also at timeScale 0.
            showDelayTimer += Time.unscaledDeltaTime;
            if (showDelayTimer >= showDelayTime)
            {
                // Once the delay passes, the show animation plays and the gain is reported under
                // the icon's name, which SetInfo set to the skill identity.
                Show();
                MonoSinglton<GameManager>.Instance.onGainSkill(this.name);
                delayShow = false;
            }
        }
        if (playMergeEffect)
        {
            // While the main screen is on top, the merge effect keeps playing; under any other top
            // screen it is switched off.
            if (MonoSinglton<UIMgr>.Instance.TopUI is UI_Main)
            {

            }else
                HideMergeEffect();
        }
    }


    #endregion

    #region 点击后显示文本框

    public void OnPointerClick(PointerEventData eventData)
    {
        // The detail box is shown before the optional click callback runs.
        ShowDetailDes();

        if (onPointClickCB != null)
            onPointClickCB();
    }

    /// <summary>
    /// Optional hook that OnPointerClick invokes after showing the details; it stays unset unless
    /// other code assigns it.
    /// </summary>
    public Action onPointClickCB;

    void ShowDetailDes()
    {

        // Detail boxes exist only in challenge mode; in other modes a click only runs the
        // callback.
        if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.ChallengeMode)
        {
         
            SkillGroup sg = MonoSinglton<GameManager>.Instance.GetSkillGroup(groupType);

            // Uses the current star level of this skill's group index, so the numbers shown follow
            // later upgrades.
            int level = sg.GetStarLevel(groupIndex);

            SkillGroupData.SingleSkillData singleData = sg.GetSingleSkillData(groupIndex, level);

            int ts = int.Parse(HostSlot.name);

            // Marks the slot position from its index: storage slots 0 and 6 and equipment slot 0
            // give 1, storage slots 5 and 11 and equipment slot 4 give 2, and any other slot gives
            // 0.
            int slotType = 0; //0表示无人化装备 1表示左合居士 2表示右合居士

            if (HostSlot.tag == "ShortageSlot")
            {
                if (ts == 0 || ts == 6)
                {
                    slotType = 1;
                }
                else if (ts == 5 || ts == 11)
                {
                    slotType = 2;
                }
            }
            else if (HostSlot.tag == "EqupeSlot")
            {
                if (ts == 0)
                {
                    slotType = 1;
                }
                else if (ts == 4)
                {
                    slotType = 2;
                }
            }

            CStatus playerStatus = MonoSinglton<BattleManager>.Instance.playerCtl.Status;
            // Base attack times the three player multipliers and the equipment bonus for this
            // group and index. For example, 100 * 1.2 * 1.0 * 1.1 * 1.5 = 198. Health below is
            // computed the same way.
            double atk = singleData.BaseAttack * playerStatus.school_atk_addtion * playerStatus.equip_atk_addtion * playerStatus.acupoint_atk_addtion * MonoSinglton<BattleManager>.Instance.playerCtl.cEquipment.GetGroupSkillAtkEnhance(groupType, groupIndex);
            double hp = singleData.BaseHealth * playerStatus.school_hp_addtion * playerStatus.equip_hp_addtion * playerStatus.acupoint_hp_addtion * MonoSinglton<BattleManager>.Instance.playerCtl.cEquipment.GetGroupSkillHpEnhance(groupType, groupIndex);
            // The box is positioned from this icon's rectTrans and also receives slotType.
            MonoSinglton<UIMgr>.Instance.FindUI<UI_ChallengeMode>("UI_ChallengeMode").ShowSkillDetail(singleData.skillData.skillName, level, atk, hp, BuffHelper.GetBuffDesString(singleData.buffData), rectTrans, slotType);

            
        }

    }

    void HideDetailDes()
    {
        // Only the challenge screen has a detail box, so other modes skip the call.
        if(MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.ChallengeMode)
        {
            MonoSinglton<UIMgr>.Instance.FindUI<UI_ChallengeMode>("UI_ChallengeMode").HideSkillDetail();
        }
    }

    #endregion

}
