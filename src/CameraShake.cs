using UnityEngine;

/// <summary>
/// 镜头震动
/// Shake() puts the component on the main camera the first time. While shaking, the camera is
/// offset at random around the position it had when the shake began, and put back at the end; a
/// shake during a shake only restarts the time.
/// </summary>
public class CameraShake : MonoBehaviour
{
    private static CameraShake instance;

    [Header("震动时间")]
    public float shakeTime = 0.2f;
    [Header("震动幅度")]
    public float shakeStrength = 0.1f;

    private float restTime;
    private Vector3 originPosition;

    public static void Shake()
    {
        if (instance == null)
        {
            if (Camera.main == null) return;
            instance = Camera.main.gameObject.AddComponent<CameraShake>();
        }
        instance.BeginShake();
    }

    private void BeginShake()
    {
        if (restTime <= 0)
        {
            originPosition = transform.localPosition;
        }
        restTime = shakeTime;
    }

    void LateUpdate()
    {
        if (restTime <= 0) return;
        restTime -= Time.deltaTime;
        if (restTime <= 0)
        {
            transform.localPosition = originPosition;
            return;
        }
        transform.localPosition = originPosition + new Vector3(Random.Range(-shakeStrength, shakeStrength), Random.Range(-shakeStrength, shakeStrength), 0);
    }
}
