using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 武功预览
/// A hero model that plays the chosen skill's animation over and over while the preview is shown;
/// a multi-step skill plays its steps in order. Timed with the real clock, because the battle is
/// paused while the preview screens are open.
/// </summary>
public class SkillPreview : MonoBehaviour
{
    [Header("预览模型")]
    public Animator previewAnimator;
    [Header("每段动画的播放时间")]
    public float stepTime = 1.5f;
    [Header("动画过渡时间")]
    public float fadeTime = 0.1f;

    private List<string> animations = new List<string>();
    private int animationIndex;
    private float nextPlayTime;

    public void ShowSkill(SkillData skill)
    {
        animations.Clear();
        if (skill == null) return;
        if (skill.isMultiStepSkill)
        {
            foreach (var step in skill.skillStepList)
            {
                animations.Add(step.animation);
            }
        }
        else
        {
            animations.Add(skill.animation);
        }
        animationIndex = 0;
        PlayCurrent();
    }

    /// <summary>
    /// Shows or hides the preview object; showing it starts the skill again from its first step.
    /// </summary>
    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
        if (active)
        {
            animationIndex = 0;
            PlayCurrent();
        }
    }

    private void PlayCurrent()
    {
        nextPlayTime = Time.realtimeSinceStartup + stepTime;
        if (animations.Count == 0 || previewAnimator == null) return;
        previewAnimator.CrossFade(animations[animationIndex], fadeTime);
    }

    void Update()
    {
        if (animations.Count == 0 || Time.realtimeSinceStartup < nextPlayTime) return;
        animationIndex = (animationIndex + 1) % animations.Count;
        PlayCurrent();
    }
}
