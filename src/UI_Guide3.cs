/*
 * Runs a tutorial step over the main screen. OnView opens UI_Main, lays this panel's buy button
 * and a bobbing pointer over the real buy button, and blocks saving. Each click goes through
 * BuySkill, which charges money and fills the first empty storage slot with a group A skill. The
 * tenth purchase calls onBuyComplete, which swaps the masks, points from storage slot 0 to
 * equipment slot 1, and locks the other slots. The public onEquip closes the panel, advances the
 * guide and starts a battle, and OnDisview restores the tags and saves.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
 
public class UI_Guide3 : UIBase
{
    public Image maskBg;
    public Image bottomMaskBg;
    public Button buyButton;
    /// <summary>
    /// Counts the purchases made in this step; OnView resets it to zero and BuySkill compares it
    /// against 10.
    /// </summary>
    public int CurBuyCount = 0;
    public RectTransform Thumb;
    UI_Main ui_main;
    public RectTransform hintRect;
    public Text hintText;
 
    void Start()
    {
        buyButton.onClick.AddListener(delegate ()
        {
            BuySkill();
        });
    }
 
    public override void OnView()
    {
        base.OnView();
        MonoSinglton<GameManager>.Instance.SetCanSave(false);
        MonoSinglton<GuideManager>.Instance.SetInGuide(true);
        ui_main = MonoSinglton<UIMgr>.Instance.OpenUI<UI_Main>("UI_Main");
 
        //购买按钮
        buyButton.image.rectTransform.sizeDelta = ui_main.BuySkillButton.image.rectTransform.sizeDelta;
        buyButton.transform.position = ui_main.BuySkillButton.transform.position;
        buyButton.transform.localScale = ui_main.BuySkillButton.transform.localScale;
 
        //手指
        Thumb.DOKill();
        Thumb.transform.position = buyButton.transform.position;
        // The pointer is placed on the button and shifted 20 down, then tweened 10 up and back
        // forever, so it bobs between 20 and 10 below the button centre.
        Thumb.anchoredPosition += new Vector2(0, -20);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, 10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
 
        CurBuyCount = 0;
        maskBg.enabled = true;
        bottomMaskBg.enabled = false;
 
        ShowHint("这次我们多储备一些武功");
    }
 
    public override void OnDisview()
    {
        base.OnDisview();
        MonoSinglton<GuideManager>.Instance.SetInGuide(false);
        MonoSinglton<GameManager>.Instance.SetCanSave(true);
        MonoSinglton<GameManager>.Instance.Save();
 
        // Restores the tags and dragging that onBuyComplete took away from storage slots 1 and up,
        // and the tags on equipment slot 0 and its skill.
        for(int i = 0; i < ui_main.ui_Shortage.SlotCount; i++)
        {
            ui_main.ui_Shortage.shortageSlots[i].tag = "ShortageSlot";
            if (ui_main.ui_Shortage.shortageSkills.ContainsKey(i))
            {
                ui_main.ui_Shortage.shortageSkills[i].SetCanDrag(true);
                ui_main.ui_Shortage.shortageSkills[i].tag = "SkillUI";
            }
        }
        ui_main.ui_Equipement.equipSlots[0].tag = "EqupeSlot";
        ui_main.ui_Equipement.equipSkills[0].tag = "SkillUI";
    }
 
    void BuySkill()
    {
        // A full storage returns without charging or counting, so the step cannot advance until a
        // slot is free.
        if (ui_main.ui_Shortage.isFull)
        {
            return;
        }
 
        int index = ui_main.ui_Shortage.GetFirstEmptySlot();
        MonoSinglton<GameManager>.Instance.CostMoney(10);
        ui_main.ui_Shortage.AddToShortage(index, MonoSinglton<GameManager>.Instance.GetSkillGroup(SkillGroupData.GroupType.A), 1);
        ui_main.ui_Shortage.shortageSkills[index].PlayShowAnima(null);
 
        CurBuyCount++;
        if (CurBuyCount >= 10)
        {
            onBuyComplete();
        }
    }
 
    void onBuyComplete()
    {
        maskBg.enabled = false;
        bottomMaskBg.enabled = true;
 
        //手指
        Thumb.DOKill();
        Thumb.transform.position = ui_main.ui_Shortage.shortageSlots[0].position;
        // The Restart loop makes the pointer jump back to storage slot 0 and travel again to
        // equipment slot 1 every second.
        Thumb.DOMove(ui_main.ui_Equipement.equipSlots[1].position, 1).SetLoops(-1, LoopType.Restart);
        Thumb.gameObject.SetActive(true);
 
        // Starting at 1 leaves storage slot 0 and its skill tagged and draggable, while the other
        // slots are untagged and locked.
        for (int i = 1; i < ui_main.ui_Shortage.SlotCount; i++)
        {
            ui_main.ui_Shortage.shortageSlots[i].tag = "Untagged";
            ui_main.ui_Shortage.shortageSkills[i].SetCanDrag(false);
            ui_main.ui_Shortage.shortageSkills[i].tag = "Untagged";
        }
        ui_main.ui_Equipement.equipSkills[0].tag = "Untagged";
 
        ShowHint("你解锁了一个新的装备格子，如果让格子空着会被敌人攻击，记得要装备武功");
    }
 
    public void onEquip()
    {
        MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
        MonoSinglton<GuideManager>.Instance.NextGuide(GuideManager.GuideState.Guide3);
        MonoSinglton<GameManager>.Instance.BeginSceneLevelBattle();
    }
 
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
