/*
 * Shows one singleton effect object next to a target for a limited real-time duration. Show snaps
 * the object to the target and starts the timer. Each frame, Update then follows the target plus
 * fellowOffset until showTime seconds pass, and then hides the object. Hide can also be called
 * directly to end it early.
 */
using UnityEngine;

public class BlockEffectHelper : MonoSinglton<BlockEffectHelper>
{
    public bool isShow;
    public float showTime;
    public Transform fellowTrans;
    public Vector3 fellowOffset;
    float _lastShowime;

    public override void Awake()
    {
        base.Awake();
        // The object starts inactive after the singleton registers, so it appears only when Show
        // is called.
        gameObject.SetActive(false);
    }

    public void Show(Transform fellow, float showtime)
    {
        isShow = true;
        fellowTrans = fellow;
        showTime = showtime;
        // The first placement ignores fellowOffset. The offset is applied from the next Update
        // onward.
        transform.position = fellow.position;
        gameObject.SetActive(true);
        _lastShowime = Time.realtimeSinceStartup;
    }

    public void Hide()
    {
        isShow = false;
        gameObject.SetActive(false);
    }

    void Update()
    {
        if (!isShow)
            return;

        // This uses unscaled real time, so changing Time.timeScale neither shortens nor stretches
        // the display.
        if (Time.realtimeSinceStartup - _lastShowime > showTime)
        {
            Hide();
        }

        if (fellowTrans != null)
        {
            transform.position = fellowTrans.transform.position + fellowOffset;
        }
    }
}
