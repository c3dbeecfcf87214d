/*
 * Moves a spawned effect object toward the power text in the acupoints UI and completes the power
 * gain when it arrives. For the first timeval seconds the object drifts along its up direction.
 * After that it moves each frame along an arc toward the power_text transform. Once it is within
 * one unit, it destroys itself, makes the text bounce, credits the gain through GameManager, and
 * re-enables the acupoints controls. Awake needs a "UI_Acupoints(Clone)" object that has the
 * Overlay/TopPanel/power_text hierarchy, otherwise Find returns null and Awake throws.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AcupointEffect : MonoBehaviour
{
    private float timer;
    public float timeval;

    private int markNum;

    Transform moneyText_trans;
    private void Awake()
    {
        moneyText_trans = GameObject.Find("UI_Acupoints(Clone)").transform.Find("Overlay").Find("TopPanel").Find("power_text");
    }
    void Start()
    {
        // The sign picks the side the arc bends toward: a z rotation from 0 to 180 gives 1, which
        // shifts the pivot toward negative x; any other angle gives -1, which shifts it toward
        // positive x.
        if (transform.rotation.eulerAngles.z >= 0 && transform.rotation.eulerAngles.z <= 180)
        {
            markNum = 1;
        }
        else
        {
            markNum = -1;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (timer >= timeval)
        {
            Vector3 TemporaryPoint = (transform.position + moneyText_trans.transform.position) / 2;
            // The offset is re-rolled every frame between 1 and 10 units, so the pivot jitters
            // rather than staying fixed.
            TemporaryPoint -= new Vector3(Random.Range(1f, 10f) * markNum, 0, 0);
            Vector3 point1 = transform.position - TemporaryPoint;
            Vector3 point2 = moneyText_trans.transform.position - TemporaryPoint;

            // Both endpoints are expressed relative to the pivot and slerped 10% of the way, and
            // the pivot is added back on the next line. Each frame therefore covers a tenth of the
            // remaining angle and length, so the motion slows as the object nears the text.
            transform.position = Vector3.Slerp(point1, point2, 0.1f);
            transform.position += TemporaryPoint;

            if (Vector3.Distance(transform.position, moneyText_trans.transform.position) <= 1f)
            {
                // Destroy takes effect at the end of the frame, so the statements below still run.
                Destroy(this.gameObject);
                moneyText_trans.transform
                    .DOScale(1.2f, 0.2f).OnComplete(() =>
                    {
                        moneyText_trans.transform.DOScale(1f, 0.1f);
                    });
                ;
                MonoSinglton<GameManager>.Instance.EndGainAcupower(UI_Acupoints.isDouble);
                MonoSinglton<UIMgr>.Instance.FindUI<UI_Acupoints>("").UpdatePowerSlider();
                MonoSinglton<UIMgr>.Instance.FindUI<UI_Acupoints>("").UpdateNeedPowerShow();
                MonoSinglton<UIMgr>.Instance.FindUI<UI_Acupoints>("").GainButton.interactable=true;
                MonoSinglton<UIMgr>.Instance.FindUI<UI_Acupoints>("").DoubleButton.interactable=true;
                MonoSinglton<UIMgr>.Instance.FindUI<UI_Acupoints>("").time_txt.SetActive(false);
            }
        }
        else
        {
            timer += Time.deltaTime;
            // Drifts at 4 units per second until the timer reaches timeval.
            transform.Translate(transform.up * Time.deltaTime * 4);
        }
        
    }
}
