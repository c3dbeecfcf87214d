/*
 * Pauses the battle and points at the auto-merge button. One click closes this panel, runs an
 * automatic merge of storage, syncs that setting, advances the guide and starts the battle again.
 * Saving is blocked while the panel is shown and is performed when it is hidden.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;
 
public class UI_Guide6_1 : UIBase
{
    public Button buttonAutoMerge;
    public RectTransform Thumb;
    public RectTransform hintRect;
    public Text hintText;
    // Start is called before the first frame update
    void Start()
    {        
    }
 
    public override void OnView()
    {
        base.OnView();
        MonoSinglton<GameManager>.Instance.PauseBattle();
        MonoSinglton<GameManager>.Instance.SetCanSave(false);
        // UI_Main is looked up, not opened, and the click handler below captures it.
        UI_Main ui_main = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
        buttonAutoMerge.onClick.AddListener(delegate()
        {
            MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
            ui_main.ui_Shortage.AutoMerge(true);
            MonoSinglton<GameManager>.Instance.SyncAutoMerge();
            MonoSinglton<GuideManager>.Instance.NextGuide(GuideManager.GuideState.Guide6_1);
            MonoSinglton<GameManager>.Instance.BeginSceneLevelBattle();
        });
 
        //手指
        Thumb.DOKill();
        Thumb.transform.position = buttonAutoMerge.transform.position;
        // The pointer starts 100 below the button and bobs between 100 and 110 below it.
        Thumb.anchoredPosition += new Vector2(0, -100);
        Thumb.DOAnchorPos(Thumb.anchoredPosition + new Vector2(0, -10), 1).SetLoops(-1, LoopType.Yoyo);
        Thumb.gameObject.SetActive(true);
 
        // The hint offset is taken from the pointer's anchored position after the shift above.
        hintRect.anchoredPosition = Thumb.anchoredPosition + new Vector2(150, -125);
        ShowHint("点击自动合成按钮可以自动合成武功，请善加利用");
        // The guide flag is set only after the handler, pointer and hint are ready.
        MonoSinglton<GuideManager>.Instance.SetInGuide(true);
    }
 
    public override void OnDisview()
    {
        base.OnDisview();
        MonoSinglton<GuideManager>.Instance.SetInGuide(false);
        MonoSinglton<GameManager>.Instance.SetCanSave(true);
        MonoSinglton<GameManager>.Instance.Save();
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
