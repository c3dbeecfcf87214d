using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared helpers: animation frame timing, time and number formatting, buff type masks, screen
/// positions, knock-up speeds and the tip and caption popups.
/// </summary>
public static class Utils
{
    //动画帧率
    const float ANIMATION_FPS = 30f;

    //数字单位进位
    const double UNIT_STEP = 10000;

    /// <summary>
    /// Seconds of an animation frame at 30 frames per second played at the given speed: frame 15
    /// is 0.5 s at speed 1 and about 1.5 s at speed 0.33.
    /// </summary>
    public static float Frame2Second(int frame, float speed = 1f)
    {
        return frame / ANIMATION_FPS / speed;
    }

    /// <summary>
    /// "mm:ss", or "hh:mm:ss" from one hour on; negative times show as "00:00". Fractions of a
    /// second are dropped, so 59.9 shows "00:59".
    /// </summary>
    public static string GetTimeString(float seconds)
    {
        int total = seconds > 0 ? (int)seconds : 0;
        int hour = total / 3600;
        int minute = total % 3600 / 60;
        int second = total % 60;
        if (hour > 0)
        {
            return string.Format("{0:00}:{1:00}:{2:00}", hour, minute, second);
        }
        return string.Format("{0:00}:{1:00}", minute, second);
    }

    /// <summary>
    /// Number with a unit from GameConfig.moneyUnit: values from 10000 on are divided by 10000
    /// per unit step and formatted with format plus the unit, smaller ones are formatted as they
    /// are. With moneyUnit ["万", "亿"], 123456 with "0.00" gives "12.35万" and 1234 gives
    /// "1234.00". It stops at the last configured unit.
    /// </summary>
    public static string GetNumberString(double value, string format = "0")
    {
        List<string> units = MonoSinglton<GameConfigMgr>.Instance.gameConfig.moneyUnit;
        int unitCount = units != null ? units.Count : 0;
        int unitIndex = -1;
        while (value >= UNIT_STEP && unitIndex + 1 < unitCount)
        {
            value /= UNIT_STEP;
            unitIndex++;
        }
        string unit = unitIndex >= 0 ? units[unitIndex] : "";
        return value.ToString(format) + unit;
    }

    /// <summary>
    /// Divides by 10000 while the value is at least 10000 and adds one to unitIndex per step, so
    /// the caller reads the unit as moneyUnit[unitIndex - 1]: 123,456,789 from 0 gives about 1.23
    /// and 2, under 10000 leaves 0.
    /// </summary>
    public static double FormatNumber(double value, ref int unitIndex)
    {
        while (value >= UNIT_STEP)
        {
            value /= UNIT_STEP;
            unitIndex++;
        }
        return value;
    }

    /// <summary>
    /// Rounds to two decimals and drops trailing zeros: 1.234 gives "1.23", 12.5 gives "12.5",
    /// 3.999 gives "4".
    /// </summary>
    public static string RoundNumberString(double value)
    {
        return Math.Round(value, 2).ToString("0.##");
    }

    /// <summary>
    /// Tip banner in the emphasised font.
    /// </summary>
    public static void ShowSignPopups(string text)
    {
        UI_Tips.ShowTips(text, 0, 1.5f, false);
    }

    /// <summary>
    /// Tip banner in the normal font.
    /// </summary>
    public static void ShowSignPopups2(string text)
    {
        UI_Tips.ShowTips(text, 0, 1.5f, true);
    }

    /// <summary>
    /// Bit mask with one bit per buff type (bit = the enum value). int.MaxValue minus a mask
    /// selects every other type.
    /// </summary>
    public static int GetBuffTypeFilter(params CBuffType[] types)
    {
        int filter = 0;
        foreach (var type in types)
        {
            filter |= 1 << (int)type;
        }
        return filter;
    }

    public static bool ContainBuffType(CBuffType type, int filter)
    {
        return (filter & (1 << (int)type)) != 0;
    }

    /// <summary>
    /// Position of the character's root bone (its own position when no model is loaded) in the
    /// local space of the UI root, which is where the health bars and float texts are anchored.
    /// The world point goes through the main camera to the screen and then through UICamera into
    /// the canvas; without a main camera it is the canvas centre.
    /// </summary>
    public static Vector2 GetRootboneScreenPosition(CControler c)
    {
        Camera mainCamera = Camera.main;
        if (mainCamera == null)
        {
            return Vector2.zero;
        }
        Transform bone = c.rootBone != null ? c.rootBone : c.transform;
        Vector3 screenPoint = mainCamera.WorldToScreenPoint(bone.position);

        RectTransform root = MonoSinglton<UIMgr>.Instance.UIRoot.GetComponent<RectTransform>();
        if (root == null)
        {
            return screenPoint;
        }
        GameObject uiCameraObj = GameObject.Find("UICamera");
        Camera uiCamera = uiCameraObj != null ? uiCameraObj.GetComponent<Camera>() : null;
        Vector2 localPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(root, screenPoint, uiCamera, out localPoint);
        return localPoint;
    }

    public static double Clamp(double value, double min, double max)
    {
        if (value < min)
        {
            return min;
        }
        if (value > max)
        {
            return max;
        }
        return value;
    }

    public static double Clamp01(double value)
    {
        return Clamp(value, 0, 1);
    }

    /// <summary>
    /// Linear step from a to b; t is clamped to 0..1.
    /// </summary>
    public static double Lerp(double a, double b, float t)
    {
        return a + (b - a) * Clamp01(t);
    }

    /// <summary>
    /// Launch velocity that peaks at height and lands distance further along forward (a unit
    /// vector, CForward) on the starting level under Physics.gravity: vertical √(2gh), horizontal distance over the flight
    /// time 2v/g. A height of 0 gives no lift and no forward speed.
    /// </summary>
    public static Vector3 GetFloatSpeed(float height, float distance, Vector3 forward)
    {
        float g = Mathf.Abs(Physics.gravity.y);
        float upSpeed = Mathf.Sqrt(2f * g * Mathf.Max(height, 0f));
        float flightTime = g > 0 ? 2f * upSpeed / g : 0f;
        float forwardSpeed = flightTime > 0 ? distance / flightTime : 0f;
        return forward * forwardSpeed + Vector3.up * upSpeed;
    }

    /// <summary>
    /// Big caption (the boss warning uses "TestCharEffect", which shows "强敌出现"), shown for
    /// time seconds of real time at offset from the UI root centre.
    /// </summary>
    public static void ShowCharEffect(string name, float time, Vector2 offset)
    {
        PlayCharEffect(name, time, offset);
    }

    /// <summary>
    /// Skill name caption; true when it was shown, so the caller adds its charge effect.
    /// </summary>
    public static bool ShowSkillCharEffect(string name, float time, Vector2 offset)
    {
        return PlayCharEffect(name, time, offset);
    }

    //正在显示的字幕
    private static UI_CharEffect charEffect;

    /// <summary>
    /// One caption at a time: a caption still on screen is played again with the new text,
    /// otherwise a new one is cloned from Prefabs/UI/UI_CharEffect under the UI root. The caption
    /// destroys itself when its time runs out.
    /// </summary>
    private static bool PlayCharEffect(string name, float time, Vector2 offset)
    {
        if (charEffect == null)
        {
            GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/UI_CharEffect");
            if (prefab == null)
            {
                Debug.LogError("Can't Load UI_CharEffect");
                return false;
            }
            GameObject go = UnityEngine.Object.Instantiate(prefab, MonoSinglton<UIMgr>.Instance.UIRoot.transform);
            charEffect = go.GetComponent<UI_CharEffect>();
            if (charEffect == null)
            {
                Debug.LogError("UI_CharEffect prefab has no UI_CharEffect");
                UnityEngine.Object.Destroy(go);
                return false;
            }
        }
        RectTransform rect = charEffect.GetComponent<RectTransform>();
        if (rect != null)
        {
            rect.anchoredPosition = offset;
        }
        charEffect.transform.SetAsLastSibling();
        charEffect.Play(time, name);
        return true;
    }
}
