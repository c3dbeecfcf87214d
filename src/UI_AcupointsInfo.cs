/*
 * Fills a meridian group's map. InitPointsInfo moves it to (0, 325), stores the host and labels
 * each point image with its point name at size 24. SetPointState then paints each point with a
 * sprite from that host, so Init must run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_AcupointsInfo : MonoBehaviour
{
    UI_Acupoints hostUI;
    public Image[] pointsImage;

    public void InitPointsInfo(AcupointsData acupointsData, UI_Acupoints host)
    {
        this.transform.localPosition = new Vector3(0, 325);
        this.hostUI = host;
        for (int i = 0; i < pointsImage.Length; i++)
        {
            pointsImage[i].GetComponentInChildren<Text>().text = acupointsData.acupoints[i].acupName;
            pointsImage[i].GetComponentInChildren<Text>().fontSize = 24;
        }
    }

    /// <summary>
    /// Example: with curIndex 2, points 0–1 get the unlocked sprite, point 2 the current one, and
    /// the rest locked.
    /// </summary>
    public void SetPointState(int curIndex)
    {
        for (int i = 0; i < pointsImage.Length; i++)
        {
            if (i < curIndex)
            {
                pointsImage[i].sprite = hostUI.pointUnlockedSprite;
            }
            else if (i == curIndex)
            {
                pointsImage[i].sprite = hostUI.curPointSprite;
            }
            else
            {
                pointsImage[i].sprite = hostUI.pointLockedSprite;
            }
        }
    }
}
