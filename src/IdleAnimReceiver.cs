using UnityEngine;

/// <summary>
/// 界面中的英雄模型使用的动画事件接收者
/// The battle clips send animation events that CControler handles; the model shown in the UI has no
/// CControler, so this takes the events and does nothing.
/// </summary>
public class IdleAnimReceiver : MonoBehaviour
{
    public void TestAnimaEnevt(int param)
    {
    }
}
