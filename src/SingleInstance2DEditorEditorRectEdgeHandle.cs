/*
 * Handles one edge or centre handle of the 2D editor rectangle and passes its drag and hover
 * events to the parent rect, which performs the edit. On pointer down, ComputeAnchor decides
 * whether the gesture is a resize or a rotation, and that choice stays in effect until pointer up.
 * A press and release on the centre handle within half a second counts as a click.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class SingleInstance2DEditorEditorRectEdgeHandle : RectMonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [SerializeField] bool FixedRotation = true;
    public EdgeHandleAnchor Anchor;
    [SerializeField] SingleInstance2DEditorEditorRect parent;
    private bool m_PointerStay = false;

    public bool PointerStay { get => m_PointerStay; }

    public EdgeHandleType GetHandleType()
    {
        // Returns the mode fixed at pointer down, or none once the pointer is released.
        return lockAnchor;
    }

    private void Update()
    {
        if (FixedRotation)
            transform.rotation = Quaternion.identity;
    }

    Vector2 GetRealScreenPosition()
    {
        // Reads the position as an offset from the screen centre; on a 1920 by 1080 screen, (0, 0)
        // becomes (960, 540).
        return transform.position + new Vector3(Screen.width, Screen.height) / 2;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        parent.OnBeginDrag(this, eventData);
    }
    public void OnDrag(PointerEventData eventData)
    {
        parent.OnDrag(this, eventData);
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        parent.OnEndDrag(this, eventData);
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        // NotifyEnter runs while PointerStay is still false, and on exit the flag is cleared
        // before NotifyExit.
        parent.NotifyEnter(this);
        m_PointerStay = true;
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        m_PointerStay = false;
        parent.NotifyExit(this);
    }
    EdgeHandleType lockAnchor = EdgeHandleType.none;
    public void OnPointerUp(PointerEventData eventData)
    {
        lockAnchor = EdgeHandleType.none;
        if (Anchor == EdgeHandleAnchor.midCenter && pointerClickTestTime > Time.time)
        {
            VAEditor2D.OnClickRev("SingleInstance2DEditorEditorRectEdgeHandle");
        }
    }
    float pointerClickTestTime = 0.0f;

    public void OnPointerDown(PointerEventData eventData)
    {
        lockAnchor = ComputeAnchor();
        // The deadline checked in OnPointerUp for a quick click on the centre handle.
        pointerClickTestTime = Time.time + 0.5f;
    }

    public virtual EdgeHandleType ComputeAnchor()
    {
        Vector2 test = GetRealScreenPosition() - (Vector2)UserInputUtility.MousePosition;
        // Within 3 pixels on either axis means resize: a handle at (960, 540) with the mouse at
        // (962, 600) gives |x| = 2, so resize.
        if (Mathf.Abs(test.x) < 3 || Mathf.Abs(test.y) < 3)
            return EdgeHandleType.resize;
        return EdgeHandleType.rotate;
    }

    private static RectTransform layout_rect_in;
}
public class SingleInstance2DEditorEditorRectEdgeHandleGraphicBase : SingleInstance2DEditorEditorRectEdgeHandle
{
    [SerializeField] EdgeHandleGraphicBaseChildGraphic Ring;
    public override EdgeHandleType ComputeAnchor()
    {

        // Here the ring graphic alone decides: over the ring rotates, anywhere else resizes.
        if (Ring.PointerOn)
        {
            return EdgeHandleType.rotate;
        }
        else
            return EdgeHandleType.resize;
    }
}
