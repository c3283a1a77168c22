/*
 * Mirrors the playback time on a slider every frame and lets callers set the timeline scrollbar's
 * size and position.
 */
using UnityEngine;
using UnityEngine.UI;
public class CameraEditorTimeRepresent : RectMonoBehaviour
{
    [SerializeField]
    private Slider timeSlider;
    [SerializeField]
    private Scrollbar timeLineScroll;
    /// <summary>
    /// Starts at -1 so the first frame writes the slider.
    /// </summary>
    float updatedTime = -1;
    void Update()
    {
        UpdateTimeValue();
    }

    internal void SetValue(float size, float value)
    {
        timeLineScroll.size = Mathf.Clamp01(size);
        timeLineScroll.value = Mathf.Clamp01(value);
    }

    private void UpdateTimeValue()
    {
        if (updatedTime != Player.Time.time)
        {
            updatedTime = Player.Time.time;
            // Normalised playback time, for example 30 / 120 gives 0.25.
            timeSlider.value = updatedTime / Player.CaptureMaxLength;
        }
    }
}
