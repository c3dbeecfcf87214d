/*
 * Waits two seconds, then fades the CanvasGroup to zero over two seconds.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class FadeEffect : MonoBehaviour
{       
    IEnumerator Start()
    {
        yield return new WaitForSeconds(2f);
        GetComponent<CanvasGroup>().DOFade(0, 2f);
    }
}
