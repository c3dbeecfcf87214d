/*
 * Animates a reward sprite that first drifts along its up direction for timeval seconds, then arcs
 * toward the money icon in UI_Main each frame. When it arrives it destroys itself and pulses the
 * icon's scale. Start picks which side the arc bulges to from the object's z rotation.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class EnemyDieEffect : MonoBehaviour
{
    private float timer;

    public float timeval;

    private int markNum;

    private Transform moneyIcon_trans;

    private void Awake()
    {
        // Needs UI_Main to be open with a Money child holding money_icon, because Update reads
        // this transform every frame.
        moneyIcon_trans = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>("UI_Main").transform.Find("Money").transform.Find("money_icon");
    }

    void Start()
    {
        // eulerAngles.z is always in [0, 360), so 0 through 180 gives 1 and anything above gives
        // -1; this sign sets the side of the arc's sideways offset.
        if (transform.rotation.eulerAngles.z >= 0 && transform.rotation.eulerAngles.z <= 180)
        {
            markNum = 1;
        }
        else
        {
            markNum = -1;
        }
    }

    void Update()
    {
        if (timer >= timeval)
        {
            Vector3 Mid_v = (transform.position + moneyIcon_trans.transform.position) / 2; //中点
            Mid_v -= new Vector3(UnityEngine.Random.Range(1f, 10f) * markNum, 0f, 0f); //偏移
            Vector3 StartRelCenter = transform.position - Mid_v;
            Vector3 EndRelCenter = moneyIcon_trans.transform.position - Mid_v;
            // Slerping the offsets from the shifted midpoint moves 10% of the way along an arc
            // instead of a straight line; Mid_v is added back on the next line to return to world
            // space.
            transform.position = Vector3.Slerp(StartRelCenter, EndRelCenter, 0.1f);
            transform.position += Mid_v;
            if (Vector3.Distance(transform.position, moneyIcon_trans.transform.position) <= 0.5f)
            {
                Destroy(gameObject);
                // The icon grows to 1.2 over 0.2 s, then shrinks back to 1 over 0.1 s.
                moneyIcon_trans.DOScale(1.2f, 0.2f).OnComplete (()=>moneyIcon_trans.DOScale (1f, 0.1f));
            }
        }
        else
        {
            timer += Time.deltaTime;
            transform.Translate(transform.up * Time.deltaTime * 4);
        }
    }
}
