/*
 * Turns pointer presses and drags on a circular hue ring into a hue value, where 0 to 1 stands for
 * one full turn counterclockwise from the right. OnDrag and OnPointerDown work out the pointer's
 * offset from the ring's center for the canvas's render mode. Vector2Hue turns that offset into a
 * hue. SetHUE then moves the first child, the handle, onto the ring at Radius and raises
 * onHueChanged. ComputeHUE reads the hue back from where the handle sits.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// A script that handles events and transforms the pointer data into useful RGB (or HDR) information.
/// </summary>
public class ColorPickerHDRHueProvider : MonoBehaviour, IDragHandler, IPointerDownHandler
{
    public const int stepNum = 360;
    public float Radius = 145f;
    /// <summary>
    /// One degree as a fraction of a full turn: 1/360.
    /// </summary>
    public static float step { get { return 1f / stepNum; } }

    Canvas canvas;
    Graphic handle;

    public UnityFloatEvent onHueChanged = new UnityFloatEvent();

    void Start()
    {
        // The handle must be the first child and must carry a Graphic, because SetHUE moves its
        // rectTransform.
        handle = transform.GetChild(0).GetComponent<Graphic>();
        SetHUE(0);
    }

    public void SetHUE(float hue)
    {
        // While the object is inactive in the hierarchy, the handle does not move and no event is
        // raised.
        if (!gameObject.activeInHierarchy)
            return;

        // ClampHUE returns its argument unchanged, so a hue of 1.25 puts the handle where 0.25
        // would, but the event still reports 1.25.
        hue = ClampHUE(hue);

        // Hue 0.25 gives ang = π/2, so dir = (0,1) and the handle lands at (0,145) with the
        // default Radius.
        float ang = (hue) * Mathf.PI * 2;

        Vector2 dir = new Vector2(Mathf.Cos(ang), Mathf.Sin(ang));

        handle.rectTransform.anchoredPosition = dir * Radius;

        onHueChanged.Invoke(hue);
    }

    public float ComputeHUE()
    {
        return ClampHUE(Vector2Hue(handle.rectTransform.anchoredPosition));
    }

    static float ClampHUE(float hue)
    {
        return (hue);
    }

    static float Vector2Hue(Vector2 delta)
    {
        if (delta.Equals(Vector2.zero))
            return 0;
        // Vector2.Angle is unsigned (0 to 180), so vectors below the axis are mirrored. For
        // (0,-1): 90 becomes 270, which gives hue 0.75.
        float angle = Vector2.Angle(Vector2.right, delta);
        if (delta.y < 0)
            angle = 360 - angle;

        return angle / 360f;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!canvas)
            canvas = GetComponentInParent<Canvas>();

        switch (canvas.renderMode)
        {
            case RenderMode.ScreenSpaceOverlay:
                {
                    // In overlay mode the transform's position is already in screen pixels, so
                    // negating center gives the pointer's offset from the ring.
                    Vector2 center = ((Vector2)this.transform.position - eventData.position); //窗口空间

                    SetHUE(Vector2Hue(-center));
                }
                break;
            // For camera and world space, the ring's offset from the canvas is scaled into pixels
            // by lossyScale.x, then half the screen size is added, so the canvas center is treated
            // as the screen center.
            case RenderMode.ScreenSpaceCamera:
            case RenderMode.WorldSpace:
                {
                    //世界空间需要先转到窗口空间
                    Vector3 center = (transform.position - canvas.transform.position) / transform.lossyScale.x + new Vector3(Screen.width, Screen.height) * 0.5f;
                    Vector2 center2 = (eventData.position - (Vector2)center); //窗口空间

                    SetHUE(Vector2Hue(center2));
                }
                break;
            // Other render modes leave the hue unchanged.
            default:
                return;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // A press is handled like a drag, so clicking anywhere on the ring jumps the handle there.
        OnDrag(eventData);
    }
}
