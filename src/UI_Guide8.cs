/*
 * Walks the player through claiming a free gift from the shop in three clicks. OnView clones
 * UI_Main's shop button onto this overlay and points the bobbing Thumb at it. ClickShop opens
 * UI_Treasure, clones its FreeBox entry on top of it and, 0.1 seconds later, moves Thumb to that
 * copy. The copy's buy button opens UI_Reward, whose onFinish callback clones the treasure panel's
 * Back button for the final click. Saving is switched off when the guide opens, and OnDisview
 * switches it back on and saves.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UI_Guide8 : UIBase
{
    public Button shopButton;
    UI_Main ui_Main;

    UI_Treasure ui_Treasure;
    TreasureInfo treasureInfo;
    Button backButton;

    public RectTransform Thumb;
    public RectTransform hintRect;
    public Text hintText;

    public override void OnView()
    {
        base.OnView();
        MonoSinglton<GameManager>.Instance.SetCanSave(false);
        ui_Main = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");

        // The clone sits over the real button in world space and takes its scale, so the player
        // appears to press the real button while the click goes to ClickShop instead of UI_Main's
        // handler.
        shopButton = UnityEngine.Object.Instantiate(ui_Main.ShopButton.gameObject, this.transform).GetComponent<UnityEngine.UI.Button>();
        shopButton.transform.position = ui_Main.ShopButton.transform.position;
        shopButton.transform.localScale = ui_Main.ShopButton.transform.localScale;
        shopButton.onClick.RemoveAllListeners();
        shopButton.onClick.AddListener(ClickShop);
        shopButton.gameObject.SetActive(true);

        Thumb.DOKill();
        Thumb.SetAsLastSibling();
        // A y scale of -1 mirrors the thumb vertically so it points down at the button from above.
        // It starts 120 units above the button and tweens 10 units down and back each second,
        // looping forever.
        Thumb.transform.localScale = new Vector3(1, -1, 1);
        Thumb.transform.position = shopButton.transform.position;
        Thumb.anchoredPosition += new Vector2(0, 120);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1f).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
        MonoSinglton<GuideManager>.Instance.SetInGuide(true);

        // The hint is placed relative to the thumb's final anchored position, so this must come
        // after the +120 offset above.
        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(-150, 125);
        ShowHint("大侠，我们为您准备了一份厚礼，还请笑纳");
    }

    public override void OnDisview()
    {
        base.OnDisview();
        MonoSinglton<GuideManager>.Instance.SetInGuide(false);
        MonoSinglton<GameManager>.Instance.SetCanSave(true);
        MonoSinglton<GameManager>.Instance.Save();
    }


    void ClickShop()
    {
        shopButton.gameObject.SetActive(false);
        ui_Treasure = MonoSinglton<UIMgr>.Instance.OpenUI<UI_Treasure>("UI_Treasure");
        Transform freeBoxObj = ui_Treasure.transform.Find("BG/Scroll/Viewport/Content/FreeBox");

        // The FreeBox copy is parented to this overlay and moved to the real entry's position.
        // SetAsLastSibling then moves the overlay after the newly opened treasure panel, so the
        // copy draws on top of it.
        treasureInfo = UnityEngine.Object.Instantiate(freeBoxObj, this.transform).GetComponent<TreasureInfo>();
        treasureInfo.transform.position = freeBoxObj.transform.position;


        this.transform.SetAsLastSibling();

        // Waits 0.1 seconds before reading treasureInfo's position. Scale goes back to one, so the
        // thumb points up at the box from 240 units below.
        MonoSinglton<TimerManager>.Instance.ApplyTimer(0.1f, () =>
        {
            Thumb.DOKill();
            Thumb.SetAsLastSibling();
            Thumb.transform.localScale = Vector3.one;
            Thumb.transform.position = treasureInfo.transform.position;
            Thumb.anchoredPosition += new Vector2(0, -240);
            Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, 10), 1f).SetLoops(-1, LoopType.Yoyo);
            Thumb.gameObject.SetActive(true);

            treasureInfo.btnBuy.onClick.RemoveAllListeners();
            treasureInfo.btnBuy.onClick.AddListener(() => {
                // Disabling the button first stops a second click from opening another reward
                // panel. UI_Reward calls onFinish when it is done.
                treasureInfo.btnBuy.interactable = false;
                var ui_Reward = MonoSinglton<UIMgr>.Instance.OpenUI<UI_Reward>("UI_Reward");
                ui_Reward.transform.SetAsLastSibling();
                AwardConfig awardConfig = Resources.Load<AwardConfig>("Config/Reward/FreeAward_Guide");
                ui_Reward.ShowReward(awardConfig, onFinish);

                Thumb.gameObject.SetActive(false);

                HideHint();
            });

            hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(80, -125);
            ShowHint("点击获得更多武功秘籍，记得常来");
        }, true);
    }

    void onFinish() {
        // Repeats the clone-over-original step with the treasure panel's Back button and hides the
        // FreeBox copy, which is no longer needed.
        backButton = UnityEngine.Object.Instantiate(ui_Treasure.Back.gameObject, this.transform).GetComponent<UnityEngine.UI.Button>();
        backButton.transform.position = ui_Treasure.Back.transform.position;
        backButton.transform.localScale = ui_Treasure.Back.transform.localScale;
        backButton.gameObject.SetActive(true);

        treasureInfo.gameObject.SetActive(false);

        backButton.onClick.RemoveAllListeners();
        // The back click closes this guide and the treasure panel, advances GuideManager past
        // Guide8 and starts the level battle, in that order.
        backButton.onClick.AddListener(() => {
            MonoSinglton<UIMgr>.Instance.CloseUI(this.Identity, true);
            MonoSinglton<UIMgr>.Instance.CloseUI("UI_Treasure", false);

            MonoSinglton<GuideManager>.Instance.NextGuide(GuideManager.GuideState.Guide8);
            MonoSinglton<GameManager>.Instance.BeginSceneLevelBattle();
        });

        Thumb.DOKill();
        Thumb.SetAsLastSibling();
        Thumb.transform.localScale = Vector3.one;
        Thumb.transform.position = backButton.transform.position;
        Thumb.anchoredPosition += new Vector2(0, -80);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, 10), 1f).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
    }


    void ShowHint(string text) {
        hintRect.gameObject.SetActive(true);
        hintText.text = text;
    }
    void HideHint() {
        hintRect.gameObject.SetActive(false);
    }
}
