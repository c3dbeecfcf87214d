/*
 * Asks the player to confirm or cancel, pausing battle while shown; each button reports its choice
 * through confrimCb, which may be null, then closes the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UI_TrashConfrim : UIBase
{
    public Action<bool> confrimCb;
    public Button CancelBtn;
    public Button ConfrimBtn;

    #region UIUnity

    public override void OnView()
    {
        base.OnView();
        MonoSinglton<GameManager>.Instance.PauseBattle();
        // Listeners are added on every OnView and removed in OnDisview, so the two must stay
        // paired to avoid double callbacks.
        CancelBtn.onClick.AddListener(()=>{
            confrimCb?.Invoke(false);
            MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
        });
        ConfrimBtn.onClick.AddListener(()=>{
            confrimCb?.Invoke(true);
            MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
        });
    }

    public override void OnDisview()
    {
        MonoSinglton<GameManager>.Instance.ResumeBattle();
        CancelBtn.onClick.RemoveAllListeners();
        ConfrimBtn.onClick.RemoveAllListeners();
        base.OnDisview();
    }

    #endregion
}
