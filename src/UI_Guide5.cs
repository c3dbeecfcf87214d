/*
 * Guide panel that only stops saving while it is shown; when it is hidden, it turns saving back on
 * and saves at once.
 */
using UnityEngine;
using UnityEngine.UI;
 
public class UI_Guide5 : UIBase
{
    // Start is called before the first frame update
    void Start()
    {       
    }
 
    public override void OnView()
    {
        base.OnView();
        MonoSinglton<GameManager>.Instance.SetCanSave(false);
    }
 
    public override void OnDisview()
    {
        base.OnDisview();
        MonoSinglton<GameManager>.Instance.SetCanSave(true);
        MonoSinglton<GameManager>.Instance.Save();
    }
}
