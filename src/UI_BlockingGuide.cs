/*
 * Tutorial overlay that teaches blocking. OnView pauses battle, places a clone of UI_Main's block
 * button on this overlay at the same screen position, and points a bobbing thumb and hint at it.
 * Pressing the clone hides the pointer, enables blocking on UI_Main, sets the player's
 * block-success flag and runs UI_Main's block handler. It then closes the overlay and marks the
 * BlockingGuide condition guide finished.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_BlockingGuide : UIBase
{
    public RectTransform Thumb;
    public RectTransform hintRect;
    public Text hintText;

    private Button blockButton;

    private UI_Main ui_main;

    public override void OnView()
    {
        base.OnView();
        MonoSinglton<GameManager>.Instance.PauseBattle();
        ui_main = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
        // A clone is used so the press lands on this overlay, which sits above the real button.
        blockButton = Instantiate(ui_main.BlockButton.gameObject, transform).GetComponent<Button>();
        blockButton.transform.position = ui_main.BlockButton.transform.position;
        blockButton.onClick.AddListener(onClickBlock);
        // Kills earlier thumb tweens so reopening the guide does not stack bobbing loops.
        Thumb.DOKill(); 
        Thumb.transform.position = ui_main.BlockButton.transform.position;
        // Moves the thumb 50 units below the button, then bobs it a further 10 down and back once
        // per second, forever.
        Thumb.anchoredPosition += new Vector2(0, -50);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0,-10),1f).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
        hintRect.transform.position = Thumb.transform.position;
        // Puts the hint 200 units below the thumb's anchored position.
        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(0,-200);
        ShowHint("在敌人攻击前一瞬间按这个按钮可以格挡敌人的攻击");
    }

    public override void OnDisview()
    {
        base.OnDisview();
    }

    void onClickBlock()
    {
        Thumb.gameObject.SetActive(false);
        HideHint();
        // canClickBlock is set before onBlock is called, so UI_Main accepts the block.
        ui_main.canClickBlock = true;
        MonoSinglton<BattleManager>.Instance.playerCtl.blockingSucceedFlag = true;
        ui_main.onBlock();
        MonoSinglton<UIMgr>.Instance.CloseUI(Identity, false);
        MonoSinglton<GuideManager>.Instance.FinishConditionGuide(GuideManager.ConditionGuideState.BlockingGuide);
    }

    private void ShowHint(string text)
    {
        hintRect.gameObject.SetActive(true);
        hintText.text = text;
    }

    private void HideHint()
    {
        hintRect.gameObject.SetActive(false);
    }
}
