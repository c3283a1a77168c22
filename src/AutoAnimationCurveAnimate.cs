/*
 * Bobs an object in a loop around the local position captured on enable, and restores that
 * position on disable.
 */
using UnityEngine;

/// <summary>
/// 启用期间按曲线循环地移动物体：本地位置 = 启用时的位置 + offset × curve(t)，t 在一个周期内从 0 到 1。
/// 禁用时回到原位。
/// </summary>
public class AutoAnimationCurveAnimate : MonoBehaviour
{
    public AnimationCurve curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
    public Vector3 offset = new Vector3(0, 0.2f, 0);
    /// <summary>
    /// 一个周期的秒数。
    /// </summary>
    public float duration = 1;

    Vector3 origin;
    float time;

    void OnEnable()
    {
        origin = transform.localPosition;
        time = 0;
    }

    void Update()
    {
        time += Time.deltaTime;
        // Wraps elapsed time into one cycle: a duration of 1 and a time of 2.25 give a t of 0.25.
        // A non-positive duration pins t at 0.
        float t = duration > 0 ? (time % duration) / duration : 0;
        transform.localPosition = origin + offset * curve.Evaluate(t);
    }

    void OnDisable()
    {
        transform.localPosition = origin;
    }
}
