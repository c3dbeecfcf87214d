/*
 * Shows a level-up panel. OnView fills the icon, name and base attack and health from the player's
 * level. Update refreshes the experience bar every frame and enables the level-up button when
 * GetCanLvUp allows. Pressing level-up closes the panel and, 0.35 seconds later, ends the battle
 * and clears all enemies.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Lv : UIBase
{
    public Button backButton;
    public Image lvIcon;
    public Text lvDesText;
    public Image expFillImage;
    public Text statusText;
    public Button lvupButton;
    private void Start ()
    {
        backButton.onClick.AddListener(onBack);
        lvupButton.onClick.AddListener(onCanLvUp);
    }

    void onBack ()
    {
        MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
    }

    void onCanLvUp ()
    {
        MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main");
        MonoSinglton<TimerManager>.Instance.ApplyTimer(0.35f, () =>
        {
            MonoSinglton<BattleManager>.Instance.EndBattleAndClearAllEnemy();
        });
        MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
    }

    public override void OnView ()
    {
        base.OnView();
        GameConfig.LevelInfo levelInfo = MonoSinglton<GameConfigMgr>.Instance.FindLevelInfo(MonoSinglton<GameManager>.Instance.GetPlayerData().level);
        lvIcon.sprite = levelInfo.levelIcon;
        lvDesText.text = levelInfo.levelName;
        statusText.text = $"攻击：{MonoSinglton<BattleManager>.Instance.playerCtl.Status.BaseAttack}   血量：{MonoSinglton<BattleManager>.Instance.playerCtl.Status.BaseHealth}";

    }

    public override void OnDisview ()
    {
        base.OnDisview();
    }

    private void Update ()
    {
        // The fill is current over required experience, so 30 of 120 gives 0.25.
        expFillImage.fillAmount = (float)MonoSinglton<GameManager>.Instance.GetCurExp() / (float)MonoSinglton<GameManager>.Instance.GetCurUpExp();

        // The button is written only when its state differs from GetCanLvUp.
        if (MonoSinglton<GameManager>.Instance.GetCanLvUp() != lvupButton.interactable)
        {
            lvupButton.interactable = MonoSinglton<GameManager>.Instance.GetCanLvUp();
        }
    }
}
