using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen whose reward button has no action yet; Back only closes it.
/// </summary>
public class UI_Auto : UIBase
{
    /// <summary>
    /// 读条
    /// </summary>
    public Image fillImage;

    /// <summary>
    /// 时间
    /// </summary>
    public Text timeText;

    /// <summary>
    /// 返回
    /// </summary>
    public Button backButton;

    /// <summary>
    /// 获取奖励
    /// </summary>
    public Button getButton;

    /// <summary>
    /// Listeners are added once in Start rather than per open, so reopening does not stack them.
    /// </summary>
    private void Start()
    {
        backButton.onClick.AddListener(onBack);
        getButton.onClick.AddListener(onGet);
    }

    /// <summary>
    /// 打开ui
    /// </summary>
    public override void OnView()
    {
        base.OnView();
    }

    /// <summary>
    /// 关闭ui
    /// </summary>
    public override void OnDisview()
    {
        base.OnDisview();
    }

    /// <summary>
    ///  点击领取按钮.
    /// </summary>
    private void onGet()
    {
    }

    /// <summary>
    ///  点击返回按钮.
    /// </summary>
    private void onBack()
    {
        // 关闭UI_Auto.
        UIMgr.Instance.CloseUI(Identity);
    }
}
