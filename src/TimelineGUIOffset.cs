/*
 * Holds the timeline's horizontal scroll offset, clamped between 0 and minus the content width
 * that overflows the visible area, and raises OffsetChanged when set to a new value.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TimelineGUIOffset : MonoBehaviour
{
    private float m_Offset;
    public float Offset
    {
        get => m_Offset;
        set => setoffset(value);
    }

    private void setoffset(float value)
    {
        if (m_Offset != value)
        {
            if (value > 0) value = 0;

            var max = Player.CaptureMaxLength * Player.Time2Pixel;
            var area = Screen.width - 252;
            var mmax = Mathf.Clamp(max - area, 0, float.PositiveInfinity);

            if (value <= -mmax) value = -mmax;

            m_Offset = value;
            OffsetChanged?.Invoke(value);
        }
    }

    public UnityFloatEvent OffsetChanged = new UnityFloatEvent();
}
