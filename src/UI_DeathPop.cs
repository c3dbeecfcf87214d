/*
 * Runs the popup shown after death. OnView pauses the battle, starts a 10-second auto-close and
 * sizes the grid cells to a third of the canvas width. It also shows grid entries 3–5 only when
 * their unlock levels are met. Each button opens an ad, treasure, acupoint, pack or challenge
 * screen and closes the popup. OnDisview stops the timer, removes the listeners it owns and
 * resumes the battle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_DeathPop : UIBase
{
    public Button DeathButton;
    public Button btnDoubleAttack;
    public Button btnBuyLevel;
    public Button btnBuySkill;
    public GridLayoutGroup GridLayoutGroup;

    public override void OnView()
    {
        base.OnView();
        MonoSinglton<GameManager>.Instance.PauseBattle();
        // The coroutine is started by name so the string-based StopCoroutine in OnDisview can stop
        // it. Both calls must use the same name.
        StartCoroutine("DelayClose");
        // Listeners are added on every showing. OnDisview removes these four sets so they do not
        // accumulate.
        DeathButton.onClick.AddListener(() =>
        {
            MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
        });
        
        // Children 3, 4 and 5 are the acupoint, equipment and challenge entries wired below. Each
        // is visible when the best passed level is at least its unlock level.
        GridLayoutGroup.transform.GetChild(3).gameObject.SetActive(MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel>=MonoSinglton<GameConfigMgr>.Instance.gameConfig.unlockAcupointLevel);
        GridLayoutGroup.transform.GetChild(4).gameObject.SetActive(MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel >= MonoSinglton<GameConfigMgr>.Instance.gameConfig.unlockEquipLevel);
        GridLayoutGroup.transform.GetChild(5).gameObject.SetActive(MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel >= MonoSinglton<GameConfigMgr>.Instance.gameConfig.unlockChallengeLevel);

        // A 1080-wide canvas gives cells 360 wide, and cell height is kept.
        float spacingWidth =  MonoSinglton<UIMgr>.Instance.canvasWidth / 3.0f;
        GridLayoutGroup.cellSize = new Vector2(spacingWidth,GridLayoutGroup.cellSize.y);

        btnDoubleAttack.onClick.AddListener(() =>
        {
            MonoSinglton<UIMgr>.Instance.OpenUI<UI_AdPop>("UI_AdPop").OpenPop(UI_AdPop.ADType.DOUBLEATTACK,false);
            MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
        });
        
        btnBuyLevel.onClick.AddListener(() =>
        {
            MonoSinglton<UIMgr>.Instance.OpenUI<UI_Treasure>("UI_Treasure");
            MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
        });
        
        btnBuySkill.onClick.AddListener(() =>
        {
            MonoSinglton<UIMgr>.Instance.OpenUI<UI_Treasure>("UI_Treasure");
            MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
        });
        
        
        
        // OnDisview does not clear these three buttons, so they are cleared here before rewiring.
        // Passing true lets the search find buttons under hidden entries.
        GridLayoutGroup.transform.GetChild(3).GetComponentInChildren<Button>(true).onClick.RemoveAllListeners();
        GridLayoutGroup.transform.GetChild(4).GetComponentInChildren<Button>(true).onClick.RemoveAllListeners();
        GridLayoutGroup.transform.GetChild(5).GetComponentInChildren<Button>(true).onClick.RemoveAllListeners();
        
        GridLayoutGroup.transform.GetChild(3).GetComponentInChildren<Button>(true).onClick.AddListener(() =>
        {
            MonoSinglton<UIMgr>.Instance.OpenUI<UI_Acupoints>("UI_Acupoints");
            MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
        });
        GridLayoutGroup.transform.GetChild(4).GetComponentInChildren<Button>(true).onClick.AddListener(() =>
        {
            MonoSinglton<UIMgr>.Instance.OpenUI<UI_Pack>("UI_Pack");
            MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
        });
        GridLayoutGroup.transform.GetChild(5).GetComponentInChildren<Button>(true).onClick.AddListener(() =>
        {
            MonoSinglton<UIMgr>.Instance.OpenUI<UI_ChallengeManager>("UI_ChallengeManager");
            MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
        });

    }

    IEnumerator DelayClose()
    {
        yield return new WaitForSeconds(10);
        MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
    }

    public override void OnDisview()
    {
        // Stopping the timer keeps it from closing a later showing of this popup.
        StopCoroutine("DelayClose");
        DeathButton.onClick.RemoveAllListeners();
        btnBuyLevel.onClick.RemoveAllListeners();
        btnBuySkill.onClick.RemoveAllListeners();
        btnDoubleAttack.onClick.RemoveAllListeners();
        // Resumes the battle paused in OnView.
        MonoSinglton<GameManager>.Instance.ResumeBattle();
        base.OnDisview();
    }
}
