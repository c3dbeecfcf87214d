/*
 * Runs a one-click tutorial step. Start clones UI_Main's buy button into this panel, wires the
 * clone to OnBuy and points at it with a bobbing pointer. OnBuy makes room if storage is full,
 * buys one group B skill for 10 money, and then at once closes the panel, advances the guide and
 * starts a battle. Saving is blocked while the panel is shown and is performed when it is hidden.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
 
public class UI_Guide4 : UIBase
{
    public RectTransform Thumb;
    public RectTransform hintRect;
    public Text hintText;
    public Button buyButton;
 
    UI_Main ui_main;
 
    void ShowHint(string text)
    {
        hintRect.gameObject.SetActive(true);
        hintText.text = text;
    }
 
    void HideHine()
    {
        hintRect.gameObject.SetActive(false);
    }
 
    void Start()
    {
        ui_main = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
        buyButton = Instantiate(ui_main.BuySkillButton, transform);
        buyButton.transform.position = ui_main.BuySkillButton.transform.position;
        buyButton.transform.localScale = ui_main.BuySkillButton.transform.localScale;
        // Clears the clone's runtime listeners so that a click reaches only OnBuy.
        buyButton.onClick.RemoveAllListeners();
        buyButton.onClick.AddListener(OnBuy);
 
        ShowHint("你又解锁了一个新的装备格子，而且获得了一种新的武功，快装备看看吧");
 
        //手指
        Thumb.DOKill();
        Thumb.transform.position = buyButton.transform.position;
        // Shifts the pointer 50 below the button; the tween then bobs it between 50 and 40 below.
        Thumb.anchoredPosition += new Vector2(0, -50);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, 10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
    }
 
    public void OnBuy()
    {
        if (ui_main.ui_Shortage.isFull)
        {
            // When storage is full, the skill in the last slot (index SlotCount - 1) is removed
            // and its UI destroyed, so GetFirstEmptySlot below has a slot to return.
            int index = ui_main.ui_Shortage.SlotCount - 1;
            var skill = ui_main.ui_Shortage.shortageSkills[index];
            ui_main.ui_Shortage.RemoveFromShortage(index);
            skill.DestoryUISkill();
        }
 
        int slot = ui_main.ui_Shortage.GetFirstEmptySlot();
        MonoSinglton<GameManager>.Instance.CostMoney(10);
        ui_main.ui_Shortage.AddToShortage(slot, MonoSinglton<GameManager>.Instance.GetSkillGroup(SkillGroupData.GroupType.B), 1);
        ui_main.ui_Shortage.shortageSkills[slot].PlayShowAnima(null);
 
        OnFinish();
    }
 
    void OnFinish()
    {
        MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
        MonoSinglton<GuideManager>.Instance.NextGuide(GuideManager.GuideState.Guide4);
        MonoSinglton<GameManager>.Instance.BeginSceneLevelBattle();
    }
 
    public override void OnView()
    {
        base.OnView();
 
        MonoSinglton<GuideManager>.Instance.SetInGuide(true);
        MonoSinglton<GameManager>.Instance.SetCanSave(false);
    }
 
    public override void OnDisview()
    {
        base.OnDisview();
 
        MonoSinglton<GuideManager>.Instance.SetInGuide(false);
        MonoSinglton<GameManager>.Instance.SetCanSave(true);
        MonoSinglton<GameManager>.Instance.Save();
    }
}
