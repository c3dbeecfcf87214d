using UnityEngine;

/// <summary>
/// Base of every screen. UIMgr sets Identity to the screen name it was opened with, calls OnView
/// on every open and OnDisview on every close.
/// </summary>
public class UIBase : MonoBehaviour
{
    public string Identity { get; set; }

    public virtual void OnView()
    {
    }

    /// <summary>
    /// Hides the screen. Screens also call it directly to close themselves (a back button), so
    /// hiding is its part; UIMgr.CloseUI calls it and then hides or destroys the screen too.
    /// </summary>
    public virtual void OnDisview()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Same as UIMgr.CloseUI(Identity, destroy): true destroys the screen, false only hides it.
    /// </summary>
    public void CloseSelf(bool destroy)
    {
        MonoSinglton<UIMgr>.Instance.CloseUI(Identity, destroy);
    }
}
