/*
 * Tallies parry attempts and successes in static counters. Each game mode has its own pair of
 * counters, chosen by GameManager's current gameMode, and other modes are ignored. sendBlockResult
 * turns one mode's tallies into a "parry_appear" analytics event sent through Tea.onEvent. It then
 * zeroes that mode's pair, so each report covers only what happened since the last one.
 * setChallengeInfo stores map and stage numbers that are attached to those reports.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockHelper 
{
    /// <summary>
    /// Counters last for the process lifetime and reset only in sendBlockResult.
    /// </summary>
    public static int NormalBlockCount { get; private set; }
    public static int NormalBlockSucceedCount { get; private set; }
    public static int BlockModeBlockCount { get; private set; }
    public static int BlockModeBlockSucceedCount { get; private set; }
    public static int ChallengeModeBlockCount { get; private set; }
    public static int ChallengeModeBlockSucceedCount { get; private set; }
    /// <summary>
    /// Set only through setChallengeInfo. The values stay until they are overwritten, and they are
    /// shared by the scene-level and challenge reports.
    /// </summary>
    static int mapIndex;
    static int stageIndex;

    public static void setChallengeInfo(int mapindex,int stage)
    {
        mapIndex = mapindex;
        stageIndex = stage;
    }
    /// <summary>
    /// Call once per parry attempt, while gameMode still reflects the mode being played.
    /// </summary>
    public static void UpdateBlockCount()
    {
        if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.SceneLevelMode)
        {
            NormalBlockCount++;
        }
        else if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.BlockingMode)
        {
            BlockModeBlockCount++;
        }else if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.ChallengeMode)
        {
            ChallengeModeBlockCount++;
        }
    }

    /// <summary>
    /// Call once per successful parry. The increment is per mode, but the daily Block mission
    /// counter goes up in every mode.
    /// </summary>
    public static void UpdateBlockSucceedCount()
    {
        if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.SceneLevelMode)
        {
            NormalBlockSucceedCount++;
        }
        else if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.BlockingMode)
        {
            BlockModeBlockSucceedCount++;
        }
        else if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.ChallengeMode)
        {
            ChallengeModeBlockSucceedCount++;
        }
        MonoSinglton<DailyMissionManager>.Instance.UpdateMissionCounter(DailyMissionType.Block);
    }

    /// <summary>
    /// Takes the mode as a parameter instead of reading gameMode, so it can report a mode after
    /// play has moved on.
    /// </summary>
    public static void sendBlockResult(GameManager.GameMode mode)
    {
        switch (mode)
        {
            case GameManager.GameMode.SceneLevelMode:
                // Each mode skips the report when no attempt was counted. A mode with successes
                // but zero attempts is neither sent nor cleared.
                if(NormalBlockCount==0)
                {
                    return;
                }
                string name = "parry_appear";
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("parry_source", "double power");
                dic.Add("parry_click", NormalBlockCount);
                dic.Add("parry_success", NormalBlockSucceedCount);
                // Reuses stageIndex from the last setChallengeInfo call, even in scene-level mode.
                dic.Add("stage_level", stageIndex);
                Tea.onEvent(name, dic);
                // Clearing after sending stops the same attempts from being reported twice.
                NormalBlockCount = 0;
                NormalBlockSucceedCount = 0;
                break;
            case GameManager.GameMode.BlockingMode:
                if (BlockModeBlockCount == 0)
                {
                    return;
                }
                string name1 = "parry_appear";
                Dictionary<string, object> dic1 = new Dictionary<string, object>();
                dic1.Add("parry_source", "parry challage");
                dic1.Add("parry_click", BlockModeBlockCount);
                dic1.Add("parry_success", BlockModeBlockSucceedCount);
                // The blocking-mode event carries no stage or map fields.
                Tea.onEvent(name1, dic1);
                BlockModeBlockCount = 0;
                BlockModeBlockSucceedCount = 0;
                break;
            case GameManager.GameMode.ChallengeMode:
                if (ChallengeModeBlockCount == 0)
                {
                    return;
                }
                string name2 = "parry_appear";
                Dictionary<string, object> dic2 = new Dictionary<string, object>();
                dic2.Add("parry_source", "stageChallage");
                dic2.Add("parry_click", ChallengeModeBlockCount);
                dic2.Add("parry_success", ChallengeModeBlockSucceedCount);
                dic2.Add("challage_map_level", mapIndex);
                dic2.Add("challage_stage_level", stageIndex);
                Tea.onEvent(name2, dic2);
                ChallengeModeBlockCount = 0;
                ChallengeModeBlockSucceedCount = 0;
                break;
            default:
                break;
        }
    }
}
