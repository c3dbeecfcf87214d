/*
 * Drives one pooled effect instance: it follows an optional target at an offset each frame and
 * returns itself to EffectManager once its shown time has elapsed. The alive flag ensures that
 * each InitEffect leads to a single recycle.
 */
using System.Collections;
using UnityEngine;

public class EffectRecyle : MonoBehaviour
{
    private float delay;

    public string effect_identity { get; private set; }

    public Vector3 localEuler { get; private set; }
    public Vector3 localScale { get; private set; }

    public Transform DisplayFollow;
    /// <summary>
    /// followTrans drives the movement, and DisplayFollow mirrors it as a public field.
    /// </summary>
    private Transform followTrans;
    public Vector3 offset;

    public void SetfollowTrans(Transform trans)
    {
        followTrans = trans;
        DisplayFollow = followTrans;
    }

    private void Awake()
    {
        // Captures the transform as it was when the component was added, which is the baseline
        // that recycling restores.
        localEuler = transform.localEulerAngles;
        localScale = transform.localScale;
    }

    public void ResetLocalParams()
    {
        transform.localEulerAngles = localEuler;
        transform.localScale = localScale;
    }

    public void InitEffect(string effect_id,float show_time)
    {
        effect_identity = effect_id;
        delay = show_time;
        Timer = 0;

        gameObject.SetActive(true);

        // Setting alive last, after activation, lets Update start counting from the reset timer.
        alive = true;
    }

    IEnumerator DelayRecyle()
    {
        yield return new WaitForSeconds(delay);

        MonoSinglton<EffectManager>.Instance.Recyle(this);
    }

    bool alive;

    float Timer;

    void Update()
    {
        if (!alive) return;

        if (followTrans != null)
        {
            transform.position = followTrans.transform.position + offset;
        }

        Timer += Time.deltaTime;

        // Uses scaled time, so pausing timeScale keeps effects alive longer. A show time of 0
        // recycles on the first update.
        if (Timer >= delay)
        {
            alive = false;
            MonoSinglton<EffectManager>.Instance.Recyle(this);
        }
    }

}
