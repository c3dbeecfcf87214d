/*
 * Keeps a clock based on network time and runs the daily reset from it. A coroutine fetches a
 * timestamp, stores it with the local realtime at that moment, and compares the date with the
 * saved day and hour to decide whether the daily boundary at hour 5 has passed. If it has, it
 * resets daily player data and missions. It then repeats every five seconds. Update waits for the
 * first successful sync, then ticks the box timers and opens the sign-in UI when allowed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System;

public class DayRewardManager : MonoSinglton<DayRewardManager>
{
    /// <summary>
    /// inited turns true after the first successful sync. show keeps the sign-in UI from opening
    /// more than once while this component lives.
    /// </summary>
    bool inited = false;
    bool show = false;

    private float delayTime;

    public DateTime updatedNow
    {
        get; private set;
    }

    public float realTimeNowUpdated
    {
        get; private set;
    }

    /// <summary>
    /// Extrapolates from the last sync using unscaled startup time. Before any sync it adds this
    /// elapsed time to default(DateTime).
    /// </summary>
    public DateTime Now()
    {
        return updatedNow.AddSeconds(Time.realtimeSinceStartup - realTimeNowUpdated);
    }

    public override void Awake()
    {
        base.Awake();
        StartCoroutine(GetNetWorkTime());
        // Set after StartCoroutine, which runs only up to the request's first yield, so Now() has
        // a baseline until the first response arrives.
        realTimeNowUpdated = Time.realtimeSinceStartup;
    }

    IEnumerator GetNetWorkTime()
    {
        //此处连接网络 访问时区接口
        UnityWebRequest webRequest = UnityWebRequest.Get(@"http://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=2");

        yield return webRequest.SendWebRequest();

        try
        {
            if (webRequest.error == null)
            {
                int dayOfYearTemp = MonoSinglton<GameManager>.Instance.GetPlayerData().dayOfYear;
                int hourOfDayTemp = MonoSinglton<GameManager>.Instance.GetPlayerData().hourOfDay;


                // Takes the first 10 characters after the first '=' as whole seconds. Appending
                // seven zeros multiplies by 10,000,000, turning seconds into TimeSpan ticks of 100
                // ns each.
                var dateTimeStr = webRequest.downloadHandler.text.Split('=')[1].Substring(0, 10);
                DateTime dtStart = TimeZoneInfo.ConvertTime(new DateTime(1970, 1, 1), TimeZoneInfo.Local);
                long lTime = long.Parse(dateTimeStr + "0000000");
                TimeSpan toNow = new TimeSpan(lTime);
                // The result is the local-converted epoch plus the elapsed span, shifted by 8
                // hours.
                updatedNow = dtStart.Add(toNow).AddHours(8);
                realTimeNowUpdated = Time.realtimeSinceStartup;

                //年凭证
                var tempYear = updatedNow.Year;
                if (tempYear != MonoSinglton<GameManager>.Instance.GetPlayerData().curYear)
                {
                    MonoSinglton<GameManager>.Instance.GetPlayerData().curYear = tempYear;
                }

                // A negative stored day marks a player who has never synced, so the current day is
                // recorded as the first login day.
                if (dayOfYearTemp < 0)
                {
                    MonoSinglton<GameManager>.Instance.GetPlayerData().firstLogInDay = updatedNow.DayOfYear;
                }


                //第一次或者当前时间与记录不符 都算跨天 ---> 重置
                bool isCrossDay = false;
                if (dayOfYearTemp >= 0)
                {
                    // Handles a later time on the same day or the next day. Any other gap,
                    // including two or more days or a DayOfYear smaller than the stored one,
                    // forces a reset below.
                    if ((updatedNow.DayOfYear - dayOfYearTemp) <= 1 && updatedNow.DayOfYear >= dayOfYearTemp)
                    {
                        //相隔一天 且5点已过
                        if ((updatedNow.DayOfYear - dayOfYearTemp) == 1 && updatedNow.Hour >= 5)
                        {
                            isCrossDay = true;
                        }
                        else if (updatedNow.DayOfYear == dayOfYearTemp && (hourOfDayTemp > 0 && hourOfDayTemp < 5))
                        {
                            // Same day: a reset happens only if the last reset was recorded at
                            // hour 1 to 4 and the time is now 5 or later. For example, stored 3
                            // and now 6 resets, but stored 6 and now 23 does not.
                            isCrossDay = updatedNow.Hour >= 5;
                        }
                        else
                        {
                            isCrossDay = false;
                        }
                    }
                    else
                    {
                        // Example: stored day 100 and now day 102, or a year wrap from day 365 to
                        // day 2, both reset.
                        isCrossDay = true;
                    }
                }
                else
                {
                    isCrossDay = true;
                }


                // Stores the new day and hour first, so the syncs every five seconds after this
                // one see the same day and do not reset again.
                if (isCrossDay)
                {

                    MonoSinglton<GameManager>.Instance.GetAdditionData().schoolData.dailyRefreshMissionCount = 0;

                    MonoSinglton<GameManager>.Instance.GetPlayerData().dayOfYear = updatedNow.DayOfYear;
                    MonoSinglton<GameManager>.Instance.GetPlayerData().hourOfDay = updatedNow.Hour;

                    MonoSinglton<GameManager>.Instance.GetPlayerData().canGetSignReward = true;
                    MonoSinglton<GameManager>.Instance.GetPlayerData().lastStoryShowTime = "0";
                    MonoSinglton<GameManager>.Instance.GetPlayerData().storyShowCount = MonoSinglton<GameConfigMgr>.Instance.gameConfig.storyShowPerDay;
                    MonoSinglton<GameManager>.Instance.ResetBox(true);
                    MonoSinglton<GameManager>.Instance.GetAdditionData().gainAcuPowerCount = 0;
                    MonoSinglton<GameManager>.Instance.RefreshFreeEquip();
                    MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1().passBlockingLevel = false;

                    //2019 1225 每日刷新免费法宝
                    MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1().freeTreasureCache.Clear();

                    // Saves the player data before the mission reset, which saves its own part
                    // separately.
                    MonoSinglton<GameManager>.Instance.Save();
                    //2019 12 13 每日任务
                    DailyMissionManager.Instance.ResetAllDailyMission();

                    Debug.Log("day of year  = " + updatedNow.DayOfYear);
                    Dictionary<string, object> dictionary = new Dictionary<string, object>();
                    dictionary.Add("total_active_days", 1);// 用户属性累计活跃天数 total_active_days 增加 1
                    ThinkingAnalytics.ThinkingAnalyticsAPI.UserAdd(dictionary, "");
                }

                // Set only after a full successful parse, so GetDayRewrd and Update stay idle
                // until then.
                inited = true;
            }
        }
        catch (Exception ex)
        {
            // A parse failure is logged and the loop still continues to the retry below.
            Debug.Log("Sync Timestamp Error => " + ex.Message + "\r\n" + ex.StackTrace);
        }
        //5秒后再走一遍
        yield return new WaitForSecondsRealtime(5);

        // Starts a new instance of this coroutine and lets this one end, so syncing repeats every
        // five real seconds for as long as the object lives.
        StartCoroutine(GetNetWorkTime());
    }

    /// <summary>
    /// UI挂载时调用 获取已完成次数
    /// </summary>
    /// <returns></returns>
    public int GetDayRewrd()
    {
        // Returns -1 before the first sync so that callers can tell "unknown" apart from zero
        // claimed days.
        if (inited)
        {
            return MonoSinglton<GameManager>.Instance.GetPlayerData().getSignRewardDay;
        }

        return -1;
    }

    private void Update()
    {
        if (!inited) return;

        delayTime += Time.deltaTime;

        // Accumulates scaled frame time, so the box check runs about once per second of game time.
        if (delayTime >= 1)
        {
            delayTime = 0;
            MonoSinglton<GameManager>.Instance.ResetBox(false);
        }


        // Opens only while sign-in rewards remain and today's reward is unclaimed.
        if (MonoSinglton<GameManager>.Instance.GetPlayerData().getSignRewardDay < MonoSinglton<GameConfigMgr>.Instance.gameConfig.rewardInfos.Count && 
            MonoSinglton<GameManager>.Instance.GetPlayerData().canGetSignReward && !show)
        {
            // These early returns leave show false, so the check runs again every frame until
            // level 23 is reached and the offline display flag is set.
            if (MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel < 23) return;
            if (!MonoSinglton<GameManager>.Instance.isShowOffline) return;
            show = true;
            MonoSinglton<UIMgr>.Instance.OpenUI<UI_SignIn>("UI_SignIn");
        }

    }
    public void OnApplicationPause(bool pause)
    {
    }
}
