/*
 * Plays a title banner that reveals a string one character at a time. Each direct child of this
 * object is one character slot. Play writes the string into the slots through Reset, then DoPlay
 * schedules each slot's reveal through TimerManager. A reveal shrinks the slot into place, then
 * plays a sound, pops it larger and fades a cloned overlay over it. Tweens ignore time scale and
 * Update counts unscaled real time, so the banner still plays while the game is paused and
 * destroys itself once ShowTime has passed.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_CharEffect : MonoBehaviour
{
    /// <summary>
    /// Filled once in Awake from the direct children; index i is the slot for character i.
    /// </summary>
    private List<Transform> ui_chars = new List<Transform>();

    [Header("底图阶段1 起始缩放值")]
    public Vector3 ScaleFrom1 = new Vector3(3, 3, 3);
    [Header("底图阶段1 结束缩放值")]
    public Vector3 ScaleTo1 = Vector3.one;

    [Header("底图阶段1 延时")]
    public float step1Delay = 0.05f;
    [Header("底图阶段1 时间")]
    public float step1Time = 0.06f;

    [Header("底图阶段2 结束缩放值")]
    public Vector3 ScaleTo2 = 1.2f * Vector3.one;

    [Header("底图阶段2时间")]
    public float step2Time = 0.02f;

    [Header("复制图 起始缩放值")]
    public Vector3 overlayScaleFrom;
    [Header("复制图 结束缩放值")]
    public Vector3 overlayScaleTo;

    [Header("复制图 起始Color")]
    public Color overlayColorFrom;
    [Header("复制图 结束Color")]
    public Color overlayColorTo;

    [Header("复制图 Tween时间")]
    public float overTime = 0.02f;

    [Header("字符出现间隔")]
    public float heap = 0.25f;

    [Header("音效")]
    public string soundName;

    public float ShowTime;

    private float showTimer;

    private void Awake()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            ui_chars.Add(transform.GetChild(i));
        }
        Reset();
    }

    private void Reset()
    {
        var group = transform.GetComponent<GridLayoutGroup>();
        group.enabled = true;
        var width = 550;
        // The 550 units of width are split evenly among the characters, e.g. 4 characters give
        // cells 137.5 wide.
        group.cellSize = new Vector2(width / (float)skillName.Length, group.cellSize.y);
        var texts = GetComponentsInChildren<Text>(true);
        for (int i = 0; i < texts.Length; i++)
        {
            var text = texts[i];
            // Text components beyond the string length keep their earlier text.
            if (i < skillName.Length)
            {
                char[] ch = skillName.ToCharArray();
                text.text = ch[i].ToString();
            }
        }

        showTimer = 0;
        foreach (var child in ui_chars)
        {
            child.localScale = ScaleFrom1;
            child.gameObject.SetActive(false);
            for (int i = 0; i < child.childCount; i++)
            {
                // Removes overlay clones that PlayStep2 parented to the slot during an earlier
                // play.
                Destroy(child.GetChild(i).gameObject);
            }
        }
        // Restarts the real-time baseline so time spent before this call is not counted toward
        // ShowTime.
        _lastRealTime = Time.realtimeSinceStartup;
    }
    private float _lastRealTime;
    [Header("测试播放")]
    public bool TestPlay = false;
    // Update is called once per frame
    void Update()
    {
        if (TestPlay)
        {
            TestPlay = false;
            Play(ShowTime);
        }

        // Time.realtimeSinceStartup is unaffected by Time.timeScale, so the lifetime runs out even
        // when timeScale is 0.
        showTimer += (Time.realtimeSinceStartup - _lastRealTime);
        _lastRealTime = Time.realtimeSinceStartup;
        if (showTimer >= ShowTime)
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
            return;
        }
    }

    private string skillName = "强敌出现";

    public void Play(float time, string skillName = "")
    {
        // An empty name keeps the previous string, and the name TestCharEffect selects the default
        // string.
        if(skillName!= "")
        {
            if ("TestCharEffect".Equals(skillName))
            {
                this.skillName = "强敌出现";
            }
            else
            {
                this.skillName = skillName;
            }
        }


        Reset();
        gameObject.SetActive(true);
        DoPlay();
        // ShowTime is assigned after scheduling; Update reads it on later frames, and Reset has
        // already zeroed showTimer.
        ShowTime = time;
    }

    private void RealDo(int index)
    {
        ui_chars[index].localScale = ScaleFrom1;
        Transform trans = ui_chars[index];
        ui_chars[index].DOScale(ScaleTo1, step1Time).SetDelay(step1Delay).OnComplete(() => onEndStep1(trans)).SetUpdate(true);
        ui_chars[index].gameObject.SetActive(true);

    }
    private void DoPlay()
    {
        // Character i starts at i * heap seconds, e.g. with heap 0.25 four characters start at 0,
        // 0.25, 0.5 and 0.75.
        for (int i = 0; i < skillName.Length; i++)
        {
            // Copy of i so each timer callback keeps its own slot index.
            int index = i;
            MonoSinglton<TimerManager>.Instance.ApplyTimer(index * heap, () =>
            {
                RealDo(index);
            });
        }
    }

    void onEndStep1(Transform ui_char)
    {
        OnSound();
        PlayStep2(ui_char);
    }

    void PlayStep2(Transform ui_char)
    {
        ui_char.DOScale(ScaleTo2, step2Time).SetUpdate(true);
        // The overlay is a copy of the slot made its child, so it sits on top at the same place
        // and is removed by the next Reset.
        GameObject colourObj = GameObject.Instantiate(ui_char.gameObject, ui_char);
        colourObj.transform.localPosition = Vector3.zero;
        colourObj.transform.localEulerAngles = Vector3.zero;
        colourObj.transform.localScale = overlayScaleFrom;
        colourObj.transform.DOScale(overlayScaleTo, overTime).SetUpdate(true);
        ;
        if (colourObj.GetComponent<Text>() != null)
        {
            // White marks the cached colours as unset: the first Text overlay stores its own
            // colour with the alphas of overlayColorFrom and overlayColorTo, and later overlays
            // reuse those.
            if (textFromColor == Color.white)
            {
                textFromColor = colourObj.GetComponent<Text>().color;
                textFromColor.a = overlayColorFrom.a;

                textToColor = colourObj.GetComponent<Text>().color;
                textToColor.a = overlayColorTo.a;

                // Shadow colours are cached only when the first overlay has a Shadow; otherwise
                // they keep their white start value.
                if (colourObj.GetComponent<Shadow>() != null)
                {
                    shadowFromColor = colourObj.GetComponent<Shadow>().effectColor;
                    shadowFromColor.a = overlayColorFrom.a;


                    shadowToColor = colourObj.GetComponent<Shadow>().effectColor;
                    shadowToColor.a = overlayColorTo.a;
                }
            }
            colourObj.GetComponent<Text>().color = textFromColor;
            colourObj.GetComponent<Text>().DOColor(textToColor, overTime).SetUpdate(true);

            var shadows = colourObj.GetComponents<Shadow>();
            foreach (var item in shadows)
            {
                item.effectColor = shadowFromColor;
                item.DOColor(shadowToColor, overTime).SetUpdate(true);
            }
        }
        else
        {
            // Non-text slots take overlayColorFrom and overlayColorTo unchanged, alpha included;
            // this branch needs an Image on the slot.
            colourObj.GetComponent<Image>().color = overlayColorFrom;
            colourObj.GetComponent<Image>().DOColor(overlayColorTo, overTime).SetUpdate(true);
        }
    }

    private Color textFromColor = Color.white;
    private Color textToColor = Color.white;

    private Color shadowFromColor = Color.white;
    private Color shadowToColor = Color.white;

    private void OnSound()
    {
        MonoSinglton<SoundMgr>.Instance.PlaySound(soundName);
    }
}
