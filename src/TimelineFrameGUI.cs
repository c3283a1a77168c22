/*
 * Draggable playhead kept at y 0 and inside the visible timeline width, reporting its x through
 * SeekPosition on each drag. Positions past either edge are clamped, and RichX or RichXMax receive
 * the overshoot distance.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TimelineFrameGUI : DragMoveGraphicAnchorPosition
{
    public UnityFloatEvent SeekPosition = new UnityFloatEvent();

    public Action<float> RichX;
    public Action<float> RichXMax;

    /// <summary>
    /// True while dragging with button 0 held and the mouse less than 250 pixels from the screen's
    /// left edge.
    /// </summary>
    public bool richX => isDraging && UserInputUtility.Get(0) && UserInputUtility.MousePosition.x < 250;
    public bool richXMax => isDraging && UserInputUtility.Get(0) && UserInputUtility.MousePosition.x > Screen.width;

    protected override void Start()
    {
        base.Start();
        lockOption.LookY = true;
    }

    public float GetPosition() => Rect.anchoredPosition.x;
    public void SetPosition(float x) => SetPositionX(x);

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);

        var vector1 = Rect.anchoredPosition;

        SetPositionX(vector1.x);

        SeekPosition?.Invoke(GetPosition());
    }

    /// <summary>
    /// The right limit is screen width minus 252; e.g. on a 1920-wide screen, x 1700 clamps to 1668
    /// and RichXMax gets 32.
    /// </summary>
    private void SetPositionX(float x)
    {
        if (x < 0)
        {
            RichX?.Invoke(Mathf.Abs(x));
            x = 0;
        }
        else if (x > Screen.width - 252)
        {
            RichXMax?.Invoke(Mathf.Abs(x - Screen.width + 252));
            x = Screen.width - 252;
        }
        Rect.anchoredPosition = new Vector2(x, 0);
    }

}
