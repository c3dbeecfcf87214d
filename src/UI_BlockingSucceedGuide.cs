/*
 * Tutorial overlay shown after a successful block. OnView pauses battle and freezes the tweens of
 * the newest floating number under UI_Main's FloatNumbers. It then points a bobbing thumb and a
 * hint at that number. A three-second timer calls onFinish, which resumes the number's tweens,
 * closes the overlay and marks the BlockingSucceedGuide condition guide finished.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_BlockingSucceedGuide : UIBase
{
    public RectTransform Thumb;
    public RectTransform hintRect;
    public Text hintText;
    
    private UI_Main ui_main;
    Transform damage; 

    public override void OnView()
    {
        base.OnView();
        MonoSinglton<GameManager>.Instance.PauseBattle();
        ui_main = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
        // The last child is taken as the newest floating number; FloatNumbers is expected to have
        // at least one child.
        var last_index = ui_main.moveItemPanel.Find("FloatNumbers").childCount - 1;
        damage = ui_main.moveItemPanel.Find("FloatNumbers").GetChild(last_index);
        // Pauses every tween on this transform so the number stays visible under the pointer.
        damage.DOPause();
        Thumb.DOKill(); 
        Thumb.transform.position = damage.transform.position;
        Thumb.anchoredPosition += new Vector2(0, -50);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0,-10),1f).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
        hintRect.transform.position = Thumb.transform.position;
        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(0,-200);
        ShowHint("格挡成功的话可以抵消25%的伤害");
        MonoSinglton<TimerManager>.Instance.ApplyTimer(3, onFinish, true);
    }

    void onFinish()
    {
        // Unity's null check also catches a number that was destroyed during the three seconds.
        if(damage != null )damage.DOPlay();
        MonoSinglton<UIMgr>.Instance.CloseUI(Identity, false);
        MonoSinglton<GuideManager>.Instance.FinishConditionGuide(GuideManager.ConditionGuideState.BlockingSucceedGuide);
    }

    public override void OnDisview()
    {
        base.OnDisview();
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
