/*
 * Full-area editor surface that records press and hover state in static flags and turns plain
 * clicks into selection. A press stores a 0.5 s deadline and its position. A click that is neither
 * a drag nor moved clears the selection and may raycast-select again, depending on the
 * double-click window set by the previous click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
///此类用于编辑器的UI面上，占据一大片区域。用于实现一些交互操作
/// </summary>
public class VisionMaskGraphic : MonoBehaviour, IPointerDownHandler, IPointerClickHandler,
    IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Holds the most recently started instance and is cleared when it is destroyed.
    /// </summary>
    internal static VisionMaskGraphic singleton;
    public static bool pointerDownIN = false;
    public static bool pointerStay = false;
    Vector2 clickPoint = Vector2.zero;
    private void Start()
    {
        singleton = this;
    }
    private void OnDestroy()
    {
        singleton = null;
    }
    float clickTimer = 0;
    Vector2 pointerDownPosition;
    float waitDoubleClickTimer = 0;
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.dragging)
            return;
        // A release more than 4 pixels from the press counts as a drag and is ignored.
        if (Vector2.Distance(pointerDownPosition, eventData.position) > 4)
            return;
        // The previous click's deadline is read before it is replaced, so the check below uses the
        // earlier click's window.
        float doubleClickDeadline = waitDoubleClickTimer;
        waitDoubleClickTimer = Time.time + Global.CONST.__SINGLE_DOUBLE_CLICK_TIMESPACING;
        VAEditor2D.TrySelectNull();
        // Only a release within 0.5 s of the press selects by raycast; a second click within 0.5 s
        // and 3 pixels of the last one is treated as a double click and does not select.
        if (Time.time < clickTimer)
        {
            if (doubleClickDeadline > Time.time)
            {
                if (Vector2.Distance(clickPoint, eventData.position) < 3)
                {
                    Debug.LogWarning("Double click Create text.");
                    return;
                }
                onClick();
                // Remembered so that the next click can be compared for a double click.
                clickPoint = eventData.position;
                return;
            }
            else
            {
                onClick();
                clickPoint = eventData.position;
            }
        }
    }

    void onClick()
    {
        VAEditor2D.DoRayCastSelect();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        pointerDownIN = true;
        // A release later than this deadline clears the selection without selecting anything new.
        clickTimer = Time.time + 0.5f;
        pointerDownPosition = eventData.position;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        pointerDownIN = false;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        pointerStay = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        pointerStay = false;
    }
}
