/*
 * Loss panel for blocking mode; back closes it and UI_BlockingMode.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_BlockingLose : UIBase
{
    /// <summary>
    /// 返回
    /// </summary>
    public Button backButton;

    private void Start()
    {
        backButton.onClick.AddListener(onBack);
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
    ///  点击返回按钮.
    /// </summary>
    private void onBack()
    {
        // 关闭UI_BlockingLose.
        UIMgr.Instance.CloseUI(Identity);
        // 关闭UI_BlockingMode.
        UIMgr.Instance.CloseUI("UI_BlockingMode");
        // Returns to the daily mission list, as UI_BlockingMode's back button does.
        UIMgr.Instance.OpenUI<UI_DailyMission>("UI_DailyMission");
    }
}
