/*
 * Runs the first tutorial step on top of the main UI. An overlay buy button, copied onto UI_Main's
 * real one, takes four purchases into storage slots 0 to 3. A pointing thumb then walks the player
 * through merging those skills and bringing the result to equipment slot 0. OnView opens UI_Main,
 * blocks saving and marks a guide as active; BuySkill counts purchases and hands over to
 * onBuyComplete; the public onMerge and onEquip calls advance the steps. OnFinish closes the view,
 * and OnDisview re-enables saving, saves and restores the slot tags changed along the way.
 */
using UnityEngine;
using DG.Tweening;

public class UI_Guide1 : UIBase
{
    public UnityEngine.UI.Image maskBg;
    public UnityEngine.UI.Image bottomMaskBg;

    public UnityEngine.UI.Button buyButton;
    /// <summary>
    /// Number of accepted purchases made through this guide; reset to 0 in OnView and compared with
    /// 4 in BuySkill.
    /// </summary>
    public int CurBuyCount = 0;
    public RectTransform Thumb;
    public RectTransform Cycle;

    /// <summary>
    /// Cached in OnView and read by every later step, so OnView has to run before any click or
    /// merge callback.
    /// </summary>
    UI_Main ui_main;

    public RectTransform hintRect;
    public UnityEngine.UI.Text hintText;
    void Start()
    {
        buyButton.onClick.AddListener(() =>
        {
            BuySkill();
        });
    }

    public override void OnView()
    {
        base.OnView();
        MonoSinglton<GuideManager>.Instance.SetInGuide(true);
        MonoSinglton<GameManager>.Instance.SetCanSave(false);

        ui_main = MonoSinglton<UIMgr>.Instance.OpenUI<UI_Main>("UI_Main");

        // The overlay copies size, position and scale from the real buy button so it sits exactly
        // over it.
        buyButton.image.rectTransform.sizeDelta = ui_main.BuySkillButton.image.rectTransform.sizeDelta;
        buyButton.transform.position = ui_main.BuySkillButton.transform.position;
        buyButton.transform.localScale = ui_main.BuySkillButton.transform.localScale;
        Thumb.transform.position = buyButton.transform.position;
        // The thumb is placed at the button, moved 20 units below it in anchored space, then bobs
        // 10 units up and back each second without end (loop count -1 with Yoyo).
        Thumb.anchoredPosition += new Vector2(0, -20);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, 10), 1.0f).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
        CurBuyCount = 0;
        // Only maskBg is on during buying; onBuyComplete swaps it for bottomMaskBg.
        maskBg.enabled = true;
        bottomMaskBg.enabled = false;
        ShowHint("大侠，快点击按钮获得武功");
    }

    public override void OnDisview()
    {
        base.OnDisview();
        MonoSinglton<GuideManager>.Instance.SetInGuide(false);
        MonoSinglton<GameManager>.Instance.SetCanSave(true);
        MonoSinglton<GameManager>.Instance.Save();
        // Undoes the tag changes from onBuyComplete and onMerge: every storage slot gets
        // ShortageSlot again and equipment slot 0 gets EqupeSlot.
        for (int i = 0; i < ui_main.ui_Shortage.SlotCount; i++)
        {
            ui_main.ui_Shortage.shortageSlots[i].tag = "ShortageSlot";
        }
        ui_main.ui_Equipement.equipSlots[0].tag = "EqupeSlot";
    }

    void BuySkill()
    {
        // A full storage ends the click with no purchase and no change to the count.
        if (ui_main.ui_Shortage.isFull)
        {
            return;
        }
        int firstEmptySlot = ui_main.ui_Shortage.GetFirstEmptySlot();
        // Only first empty slots 0 to 3 are filled; -1 or an index of 4 and up buys nothing,
        // though the count check below still runs.
        if (firstEmptySlot != -1 && firstEmptySlot < 4)
        {
            ShowHint("单个武功不够，多来几个");
            // Each accepted click costs 10, places a group A skill in the empty slot and plays its
            // show animation.
            MonoSinglton<GameManager>.Instance.CostMoney(10);
            ui_main.ui_Shortage.AddToShortage(firstEmptySlot, MonoSinglton<GameManager>.Instance.GetSkillGroup(SkillGroupData.GroupType.A), 1);
            ui_main.ui_Shortage.shortageSkills[firstEmptySlot].PlayShowAnima(null);
            CurBuyCount++;
        }

        // Example: with slots 0 to 3 empty, clicks one to four fill slots 0, 1, 2 and 3, and the
        // fourth click raises the count to 4 and starts the merge step.
        if (CurBuyCount >= 4)
        {
            onBuyComplete();
        }
    }

    void onBuyComplete()
    {
        maskBg.enabled = false;
        bottomMaskBg.enabled = true;
        // DOKill stops the bobbing tween from OnView, since Thumb and Thumb.transform are the same
        // object. The thumb then slides from slot 0 to slot 1, restarting each second.
        Thumb.transform.DOKill();
        Thumb.transform.position = ui_main.ui_Shortage.shortageSlots[0].position;
        Thumb.transform.DOMove(ui_main.ui_Shortage.shortageSlots[1].position, 1.0f).SetLoops(-1, LoopType.Restart);
        Thumb.gameObject.SetActive(true);

        // Slots 4 and up and equipment slot 0 lose their tags, and of the four new skills only
        // skill 0 stays draggable, matching the thumb's path from slot 0 to slot 1.
        for (int i = 4; i < ui_main.ui_Shortage.SlotCount; i++)
        {
            ui_main.ui_Shortage.shortageSlots[i].tag = "Untagged";
        }
        ui_main.ui_Equipement.equipSlots[0].tag = "Untagged";
        (ui_main.ui_Shortage.shortageSkills[0] as UI_Skill).SetCanDrag(true);
        (ui_main.ui_Shortage.shortageSkills[1] as UI_Skill).SetCanDrag(false);
        (ui_main.ui_Shortage.shortageSkills[2] as UI_Skill).SetCanDrag(false);
        (ui_main.ui_Shortage.shortageSkills[3] as UI_Skill).SetCanDrag(false);
        ui_main.ui_Shortage.shortageSkills[2].tag = "Untagged";
        ui_main.ui_Shortage.shortageSkills[3].tag = "Untagged";
        ShowHint("拖动可以将两个相同等级的武功合并成更高级的武功");
    }


    /// <summary>
    /// Takes the level and storage slot of a merge result. The expected order is level 2 at slot 1,
    /// then level 2 at slot 3, then level 3 at slot 3. Each match moves the thumb and changes which
    /// skill can be dragged, and any other pair is ignored.
    /// </summary>
    public void onMerge(int level, int slot)
    {
        if (slot == 1)
        {
            if (level == 2)
            {
                Thumb.transform.DOKill();
                Thumb.transform.position = ui_main.ui_Shortage.shortageSlots[2].position;
                Thumb.transform.DOMove(ui_main.ui_Shortage.shortageSlots[3].position, 1.0f).SetLoops(-1, LoopType.Restart);
                Thumb.gameObject.SetActive(true);

                // Slot 0 is emptied by the merge; skill 1 is untagged and locked, while skills 2
                // and 3 are tagged SkillUI and only skill 2 can be dragged.
                ui_main.ui_Shortage.shortageSlots[0].tag = "Untagged";
                ui_main.ui_Shortage.shortageSkills[2].tag = "SkillUI";
                ui_main.ui_Shortage.shortageSkills[3].tag = "SkillUI";
                ui_main.ui_Shortage.shortageSkills[1].tag = "Untagged";

                (ui_main.ui_Shortage.shortageSkills[1] as UI_Skill).SetCanDrag(false);
                (ui_main.ui_Shortage.shortageSkills[2] as UI_Skill).SetCanDrag(true);
                (ui_main.ui_Shortage.shortageSkills[3] as UI_Skill).SetCanDrag(false);

                ShowHint("就是这样，再来一次");
                return;
            }
        }
        else if (slot == 3)
        {
            if (level == 2)
            {
                Thumb.transform.DOKill();
                // Second level 2 result: the thumb slides from slot 1 to slot 3 over 1.2 seconds
                // and skill 1 is made draggable and retagged.
                Thumb.transform.position = ui_main.ui_Shortage.shortageSlots[1].position;
                Thumb.transform.DOMove(ui_main.ui_Shortage.shortageSlots[3].position, 1.2f).SetLoops(-1, LoopType.Restart);
                Thumb.gameObject.SetActive(true);

                (ui_main.ui_Shortage.shortageSkills[1] as UI_Skill).SetCanDrag(true);
                (ui_main.ui_Shortage.shortageSkills[3] as UI_Skill).SetCanDrag(false);

                ui_main.ui_Shortage.shortageSkills[1].tag = "SkillUI";
                ui_main.ui_Shortage.shortageSlots[2].tag = "Untagged";

                ShowHint("做得好，把他们合成为3级武功");

                return;
            }
            else if (level == 3)
            {
                Thumb.transform.DOKill();
                // Level 3 at slot 3 points the thumb at equipment slot 0 and retags that slot
                // EqupeSlot; the guide then waits for onEquip.
                Thumb.transform.position = ui_main.ui_Shortage.shortageSlots[3].position;
                Thumb.transform.DOMove(ui_main.ui_Equipement.equipSlots[0].position, 1.2f).SetLoops(-1, LoopType.Restart);
                Thumb.gameObject.SetActive(true);
                ui_main.ui_Shortage.shortageSlots[1].tag = "Untagged";
                ui_main.ui_Equipement.equipSlots[0].tag = "EqupeSlot";
                ShowHint("厉害，拖动武功到上面的装备区即可打败敌人");
                return;
            }
        }
    }

    public void onEquip()
    {
        OnFinish();
    }

    void OnFinish()
    {
        // Closes this view, tells GuideManager that Guide1 is done, then starts the level battle.
        MonoSinglton<UIMgr>.Instance.CloseUI(this.Identity, true);
        MonoSinglton<GuideManager>.Instance.NextGuide(GuideManager.GuideState.Guide1);
        MonoSinglton<GameManager>.Instance.BeginSceneLevelBattle();
    }

    /// <summary>
    /// Shows the hint panel with new text; HideHine only hides it again.
    /// </summary>
    void ShowHint(string text)
    {
        hintRect.gameObject.SetActive(true);
        hintText.text = text;
    }
    void HideHine()
    {
        hintRect.gameObject.SetActive(false);
    }

}
