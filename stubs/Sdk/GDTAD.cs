// Stand-in for GDTAD, the game's face to the outside ad network (rewarded videos and the
// publisher's counters). There is no ad network here: every ad can be shown, and showing one plays
// a blank ad for a short while on the engine's clock, counts it through GameManager.NotifyAdShow
// and reports it watched through ADFinishCallBack(true). The counters are only logged.
using System;
using UnityEngine;

public static class GDTAD
{
    /// <summary>
    /// Length of the blank ad in real (unscaled) seconds.
    /// </summary>
    const float AdSeconds = 1f;

    /// <summary>
    /// The one pending callback: callers assign it right before ShowReward, so the last request
    /// wins.
    /// </summary>
    public static Action<bool> ADFinishCallBack;

    /// <summary>
    /// True while an ad plays; GameManager and BattleManager pause the battle meanwhile.
    /// </summary>
    public static bool playing;

    public static bool couldShow()
    {
        return true;
    }

    public static void ShowReward(string placement)
    {
        Debug.Log("GDTAD ShowReward " + placement);
        playing = true;
        MonoSinglton<TimerManager>.Instance.ApplyTimer(AdSeconds, () =>
        {
            playing = false;
            Debug.Log("GDTAD ad watched " + placement);
            MonoSinglton<GameManager>.Instance.NotifyAdShow();
            if (ADFinishCallBack != null)
            {
                ADFinishCallBack(true);
            }
        }, true);
    }

    public static void sendCounter(bool win, bool nextLevel)
    {
        Debug.Log("GDTAD sendCounter win = " + win + ", nextLevel = " + nextLevel);
    }

    public static void sendChallengeWin(int mapIndex, int result)
    {
        Debug.Log("GDTAD sendChallengeWin map = " + mapIndex + ", result = " + result);
    }

    public static void sendAcupointCounter(int acuId, int pointIndex)
    {
        Debug.Log("GDTAD sendAcupointCounter acupoint = " + acuId + ", point = " + pointIndex);
    }

    public static void sendSchoolCounter(int count)
    {
        Debug.Log("GDTAD sendSchoolCounter disciples = " + count);
    }
}
