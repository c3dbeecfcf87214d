/*
 * Runs the game's tutorial in two kinds: a fixed sequence of guides tied to levels, and one-off
 * condition guides. The current step of the sequence is loaded from GameManager in Awake, compared
 * with the step mapped to the current level, and moved on by NextGuide, which writes it back. A
 * finished condition guide is recorded by adding its enum name to GameManager's addition data and
 * saving. Both kinds open a UI named "UI_" plus the enum name.
 */
using UnityEngine;
using DG.Tweening;

public class GuideManager : MonoSinglton<GuideManager>
{
    /// <summary>
    /// Set only through SetInGuide; in this class it is read only by StartConditionGuide, to hold
    /// back condition guides.
    /// </summary>
    public bool inGuide { get; private set; }

    /// <summary>
    /// Max matches no requested guide, so nothing opens until Awake loads the saved step.
    /// </summary>
    private GuideState curGuideState = GuideState.Max;

    public void SetInGuide(bool _inguide)
    {
        inGuide = _inguide;
    }

    public override void Awake()
    {
        base.Awake();
        curGuideState = MonoSinglton<GameManager>.Instance.GetCurGuideState();
        Debug.Log($"init guide state = {curGuideState}");
    }

    public bool CheckGuideState()
    {
        // Only the listed level IDs map to a step; other levels return false. Example: level 7
        // asks for Guide4, which opens only if the saved step is Guide4.
        switch (MonoSinglton<GameManager>.Instance.GetCurrentSceneLevel().LevelID)
        {
            case 1:
                return StartGuide(GuideState.Guide1);
            case 2:
                return StartGuide(GuideState.Guide2);
            case 3:
                return StartGuide(GuideState.Guide3);
            case 7:
                return StartGuide(GuideState.Guide4);
            case 10:
                return StartGuide(GuideState.Guide6);
            case 11:
                return StartGuide(GuideState.Guide6_1);
            case 12:
                return StartGuide(GuideState.Guide7);
            case 14:
                return StartGuide(GuideState.Guide8);
            case 15:
                return StartGuide(GuideState.Guide9);
            case 17:
                return StartGuide(GuideState.Guide10);
            case 19:
                return StartGuide(GuideState.Guide12);
            default:
                return false;
        }
    }

    /// <summary>
    /// 开启指定引导
    /// </summary>
    public bool StartGuide(GuideState state)
    {
        // A guide opens only when it is exactly the saved step, so steps already passed or not yet
        // reached stay closed.
        bool isNewGuideStage = state == curGuideState;
        if (isNewGuideStage)
        {
            MonoSinglton<UIMgr>.Instance.OpenUI<UIBase>("UI_" + curGuideState);
            return true;
        }
        return false;
    }

    public void NextGuide(GuideState curState)
    {
        // The check reads the saved step, not curState.
        if (curGuideState < GuideState.Max)
        {
            // The next step follows enum order, not names: NextGuide(Guide6) gives Guide6_1, and
            // NextGuide(Guide12) gives Max, after which the check above blocks further changes.
            curGuideState = curState + 1;
            MonoSinglton<GameManager>.Instance.SetCurGuideState(curGuideState);
        }
    }

    public enum GuideState
    {
        Guide1,
        Guide2,
        Guide3,
        Guide4,
        Guide6,
        Guide6_1,
        Guide7,
        Guide8,
        Guide9,
        Guide10,
        Guide12,

        Max
    }

    public enum ConditionGuideState
    {
        TrashCanGuide,
        BossButtonGuide,
        OpenAcupointGuide,
        OpenChallengeGuide,
        OpenEquipmentGuide,
        OpenSchoolGuide,
        BlockingGuide,
        BlockingSucceedGuide,
        NewBossFailedGuide,
        IncaseDoubleAtkGuide,
        OpenBlueprintGuide,
    }

    public void FinishConditionGuide(ConditionGuideState conditionGuideState)
    {
        MonoSinglton<GameManager>.Instance.GetAdditionData().conditionGuideState.Add(conditionGuideState.ToString());
        MonoSinglton<GameManager>.Instance.Save();
    }

    /// <summary>
    /// 是否完成这个画面的引导
    /// </summary>
    public bool isFinishConditionGuide(ConditionGuideState conditionGuideState)
    {
        return MonoSinglton<GameManager>.Instance.GetAdditionData().conditionGuideState.Contains(conditionGuideState.ToString());
    }

    public void StartConditionGuide(ConditionGuideState conditionGuideState)
    {
        //是否在主界面
        if (!inGuide && !isFinishConditionGuide(conditionGuideState) && MonoSinglton<UIMgr>.Instance.TopUI is UI_Main)
        {
            // Opening does not mark the guide finished; FinishConditionGuide must be called for
            // that.
            MonoSinglton<UIMgr>.Instance.OpenUI<UIBase>("UI_" + conditionGuideState);
        }
    }
}
