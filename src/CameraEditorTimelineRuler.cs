/*
 * Redraws a main ruler and a finer stair ruler from the time span that the main ruler's pixel
 * width covers.
 */
using UnityEngine;

public class CameraEditorTimelineRuler : MonoBehaviour
{
    [SerializeField]
    private RulerImage main;
    [SerializeField]
    private RulerImage stair;
    [SerializeField, Range(-100, 100f)]
    private float offset;
    void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        RedrawRuler();
    }

    private void RedrawRuler()
    {
        var scale = Player.EditorTimeScale;
        var pixelWith = main.rectTransform.rect.size.x;
        // Converts the ruler width in pixels into the time it spans.
        var timeWith = Player.Pixel2Time * pixelWith;
        timeWith = ClampPreferTime(timeWith, pixelWith);

        main.SetOffset(offset);
        stair.SetOffset(offset);
        main.SetCount(timeWith);
        // Ten times the count, giving finer subdivisions.
        stair.SetCount(timeWith * 10);
    }

    /// <summary>
    /// Divides time by 1.5 until it no longer exceeds wid / FixedRatio * 1.5. For example, wid 300
    /// with FixedRatio 10 gives a limit of 45, and time 100 goes to 66.7, then 44.4.
    /// </summary>
    private float ClampPreferTime(float time, float wid)
    {
        float clampFactor = wid / Player.FixedRatio * 1.5f;
        while (time > clampFactor)
        {
            time /= 1.5f;
        }
        return time;
    }
}
