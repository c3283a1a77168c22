/*
 * Moves a RectTransform around a circle of radius distance, one lap every LoopSpeed seconds, by
 * recomputing its anchored position from elapsed time each frame.
 */
using UnityEngine;

public class CircleRunRecttransform : RectMonoBehaviour
{
    [Range(0.1f, 10f)]
    public float LoopSpeed = 1f;
    private float starttime;
    public float distance = 10f;

    protected override void OnEnable()
    {
    }

    private void Update()
    {
        // For example, with LoopSpeed 2 and 3 seconds elapsed, 3 % 2 / 2 = 0.5, which is half a
        // lap and places it at (-distance, 0).
        var percent = (Time.time - starttime) % LoopSpeed / LoopSpeed;
        var rad = 2 * Mathf.PI * percent;
        var x = Mathf.Cos(rad) * distance;
        var y = Mathf.Sin(rad) * distance;
        Rect.anchoredPosition = new Vector2(x, y);
    }

    void resetTimer()
    {
        starttime = Time.time;
    }
}
