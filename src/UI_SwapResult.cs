/*
 * Shows a dialog with the items gained from an idle session. SetSwapResult hides both rows, then
 * shows the iron row and the blueprint row only when their counts are positive. When isDouble is
 * true, the displayed counts are doubled, because the result holds base amounts. The back button
 * closes the dialog through UIMgr by its Identity.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_SwapResult : UIBase
{
    public RectTransform IronRect;
    public RectTransform PrintRect;
    public Text IronNum;
    public Image blueBg;
    public Image blueIcon;
    public Text PrintNum;
    public Button backButton;

    // Start is called before the first frame update
    void Start()
    {
        backButton.onClick.AddListener(() =>
            {
                MonoSinglton<UIMgr>.Instance.CloseUI(Identity);
            }
        );
    }

    public void SetSwapResult(ChallengeSwapManager.SwapResult swapResult, bool isDouble)
    {
        IronRect.gameObject.SetActive(false);
        PrintRect.gameObject.SetActive(false);
        if (swapResult.IronCount > 0)
        {
            IronRect.gameObject.SetActive(true);
            IronNum.text = isDouble ? (swapResult.IronCount * 2).ToString() : swapResult.IronCount.ToString();
        }

        if (swapResult.printCount > 0)
        {
            PrintRect.gameObject.SetActive(true);
            BlueprintQuality quality =
                MonoSinglton<GameConfigMgr>.Instance.blueprintData.FindBlueprintQuality(swapResult.equipmentTpye, swapResult.qualityLevel);
            // The qualityLevel enum value indexes QualityIcon for the background, while the
            // blueprint icon comes from the matching BlueprintQuality.
            blueBg.sprite = MonoSinglton<GameConfigMgr>.Instance.gameConfig.QualityIcon[(int) swapResult.qualityLevel];
            blueIcon.sprite = quality.Icon;
            PrintNum.text = isDouble ? (swapResult.printCount * 2).ToString() : swapResult.printCount.ToString();
        }
    }
}
