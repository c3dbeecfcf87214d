/*
 * Runs the second tutorial step, repeating the first guide's flow with equipment slot 0 included.
 * An overlay buy button over UI_Main's real one takes four purchases into storage slots 0 to 3. A
 * thumb then leads two rounds of merging up to a level 3 skill and points it toward equipment slot
 * 0, whose slot and skill are retagged. The public onMerge and onEquip calls advance the steps,
 * onFinish closes the view, and OnDisview saves and restores the changed tags and drag state.
 */
using UnityEngine;
using DG.Tweening;

public class UI_Guide2 : UIBase
{
    public UnityEngine.UI.Image maskBg;
    public UnityEngine.UI.Image bottomMaskBg;
    public UnityEngine.UI.Button buyButton;
    /// <summary>
    /// Accepted purchases made through this guide; reset in OnView and compared with 4 in BuySkill.
    /// </summary>
    public int CurBuyCount = 0;
    public RectTransform Thumb;
    /// <summary>
    /// Set in OnView and read by every later step, so OnView has to run before a click or merge
    /// callback.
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
        ui_main = MonoSinglton<UIMgr>.Instance.OpenUI<UI_Main>("UI_Main");

        // Size, position and scale are copied from the real buy button so the overlay covers it.
        buyButton.image.rectTransform.sizeDelta = ui_main.BuySkillButton.image.rectTransform.sizeDelta;
        buyButton.transform.position = ui_main.BuySkillButton.transform.position;
        buyButton.transform.localScale = ui_main.BuySkillButton.transform.localScale;

        // DOKill clears any earlier thumb tween. The new one starts 20 units below the button and
        // moves 10 units up and back each second without end.
        Thumb.transform.DOKill();
        Thumb.transform.position = buyButton.transform.position;
        Thumb.anchoredPosition += new Vector2(0, -20);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, 10), 1.0f).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);


        CurBuyCount = 0;
        MonoSinglton<GameManager>.Instance.SetCanSave(false);
        // Only maskBg is on during buying; onBuyComplete swaps to bottomMaskBg.
        maskBg.enabled = true;
        bottomMaskBg.enabled = false;
        ShowHint("打败敌人即可获得功力，点击获得更多武功吧");
    }

    public override void OnDisview()
    {
        base.OnDisview();
        MonoSinglton<GuideManager>.Instance.SetInGuide(false);
        MonoSinglton<GameManager>.Instance.SetCanSave(true);
        MonoSinglton<GameManager>.Instance.Save();
        // Restores ShortageSlot on every storage slot and EqupeSlot on equipment slot 0, and makes
        // the equipped skill draggable again after onBuyComplete locked it.
        for (int i = 0; i < ui_main.ui_Shortage.SlotCount; i++)
        {
            ui_main.ui_Shortage.shortageSlots[i].tag = "ShortageSlot";
        }
        ui_main.ui_Equipement.equipSlots[0].tag = "EqupeSlot";
        ui_main.ui_Equipement.equipSkills[0].SetCanDrag(true);
    }

    void BuySkill()
    {
        if (ui_main.ui_Shortage.isFull)
        {
            return;
        }
        int firstEmptySlot = ui_main.ui_Shortage.GetFirstEmptySlot();
        // Only empty slots 0 to 3 are filled, each costing 10 and adding a group A skill. With
        // those four empty, the fourth click brings the count to 4 and starts the merge step; the
        // count is checked even when nothing was bought.
        if (firstEmptySlot != -1 && firstEmptySlot < 4)
        {
            MonoSinglton<GameManager>.Instance.CostMoney(10);
            ui_main.ui_Shortage.AddToShortage(firstEmptySlot, MonoSinglton<GameManager>.Instance.GetSkillGroup(SkillGroupData.GroupType.A), 1);
            ui_main.ui_Shortage.shortageSkills[firstEmptySlot].PlayShowAnima(null);
            CurBuyCount++;
        }

        if (CurBuyCount >= 4)
        {
            onBuyComplete();
        }
    }

    void onBuyComplete()
    {
        maskBg.enabled = false;
        bottomMaskBg.enabled = true;
        Thumb.transform.DOKill();

        // The thumb slides from slot 0 to slot 1, restarting each second.
        Thumb.transform.position = ui_main.ui_Shortage.shortageSlots[0].position;
        Thumb.transform.DOMove(ui_main.ui_Shortage.shortageSlots[1].position, 1.0f).SetLoops(-1, LoopType.Restart);
        Thumb.gameObject.SetActive(true);

        for (int i = 4; i < ui_main.ui_Shortage.SlotCount; i++)
        {
            ui_main.ui_Shortage.shortageSlots[i].tag = "Untagged";
        }
        // Beyond what the first guide locks, the skill already in equipment slot 0 is untagged and
        // made undraggable, leaving storage skill 0 as the only draggable skill.
        ui_main.ui_Equipement.equipSkills[0].tag = "Untagged";
        ui_main.ui_Equipement.equipSlots[0].tag = "Untagged";
        (ui_main.ui_Shortage.shortageSkills[0] as UI_Skill).SetCanDrag(true);
        (ui_main.ui_Shortage.shortageSkills[1] as UI_Skill).SetCanDrag(false);
        (ui_main.ui_Shortage.shortageSkills[2] as UI_Skill).SetCanDrag(false);
        (ui_main.ui_Shortage.shortageSkills[3] as UI_Skill).SetCanDrag(false);
        ui_main.ui_Shortage.shortageSkills[2].tag = "Untagged";
        ui_main.ui_Shortage.shortageSkills[3].tag = "Untagged";
        (ui_main.ui_Equipement.equipSkills[0] as UI_Skill).SetCanDrag(false);
        ShowHint("上次做的很好，再合成一个3级武功吧");

    }


    /// <summary>
    /// Receives the level and storage slot of each merge result and advances on three cases: level
    /// 2 at slot 1, level 2 at slot 3, level 3 at slot 3. Anything else is ignored, and only the
    /// last case shows a new hint.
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

                // Result at slot 1: slot 0 and skill 1 are untagged and skill 1 is locked, while
                // skills 2 and 3 get SkillUI and skill 2 becomes the one to drag.
                ui_main.ui_Shortage.shortageSlots[0].tag = "Untagged";
                ui_main.ui_Shortage.shortageSkills[2].tag = "SkillUI";
                ui_main.ui_Shortage.shortageSkills[3].tag = "SkillUI";
                ui_main.ui_Shortage.shortageSkills[1].tag = "Untagged";

                (ui_main.ui_Shortage.shortageSkills[1] as UI_Skill).SetCanDrag(false);
                (ui_main.ui_Shortage.shortageSkills[2] as UI_Skill).SetCanDrag(true);
                (ui_main.ui_Shortage.shortageSkills[3] as UI_Skill).SetCanDrag(false);

                return;
            }
        }
        else if (slot == 3)
        {
            if (level == 2)
            {
                Thumb.transform.DOKill();
                // Second level 2 result: the thumb slides from slot 1 to slot 3 over 1.2 seconds,
                // and skill 1 is made draggable and retagged while slot 2 is untagged.
                Thumb.transform.position = ui_main.ui_Shortage.shortageSlots[1].position;
                Thumb.transform.DOMove(ui_main.ui_Shortage.shortageSlots[3].position, 1.2f).SetLoops(-1, LoopType.Restart);
                Thumb.gameObject.SetActive(true);

                (ui_main.ui_Shortage.shortageSkills[1] as UI_Skill).SetCanDrag(true);
                (ui_main.ui_Shortage.shortageSkills[3] as UI_Skill).SetCanDrag(false);

                ui_main.ui_Shortage.shortageSkills[1].tag = "SkillUI";
                ui_main.ui_Shortage.shortageSlots[2].tag = "Untagged";
                return;
            }
            else if (level == 3)
            {
                Thumb.transform.DOKill();
                // Level 3 result: the thumb slides from slot 3 to equipment slot 0, and that slot
                // and its current skill get their tags back for the final step.
                Thumb.transform.position = ui_main.ui_Shortage.shortageSlots[3].position;
                Thumb.transform.DOMove(ui_main.ui_Equipement.equipSlots[0].position, 1.2f).SetLoops(-1, LoopType.Restart);
                Thumb.gameObject.SetActive(true);
                ui_main.ui_Shortage.shortageSlots[1].tag = "Untagged";
                ui_main.ui_Equipement.equipSlots[0].tag = "EqupeSlot";
                ui_main.ui_Equipement.equipSkills[0].tag = "SkillUI";
                ShowHint("装备区也可以进行合成，来合成一个4级武功吧");
                return;
            }
        }
    }

    /// <summary>
    /// Called for the equip action; finishing closes the view, advances past Guide2 and starts the
    /// level battle.
    /// </summary>
    public void onEquip()
    {
        onFinish();
    }
    void onFinish()
    {
        MonoSinglton<UIMgr>.Instance.CloseUI(this.Identity, true);
        MonoSinglton<GuideManager>.Instance.NextGuide(GuideManager.GuideState.Guide2);
        MonoSinglton<GameManager>.Instance.BeginSceneLevelBattle();
    }

    /// <summary>
    /// Shows the hint panel with new text; HideHine hides it again.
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
