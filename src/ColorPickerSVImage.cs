/*
 * Turns presses and drags on this area into handle positions. The pointer's screen offset from
 * this object's position is shifted by half the handle's range and passed to SetAnchorPosition,
 * which clamps it and reports the normalized pair.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ColorPickerSVImage : MonoBehaviour, IPointerDownHandler, IDragHandler
{
    [SerializeField]
    private ColorPickerDragHandle handle;

    RectTransform contaienr;
    Canvas canvas;

    private void Start()
    {
        contaienr = handle.transform.parent as RectTransform;
    }

    public void OnDrag(PointerEventData eventData)
    {
        ApplyHandlePosition(eventData);
    }

    /// <summary>
    /// 处理按压位置时以鼠标相对论为准，而不是填入相对论
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerDown(PointerEventData eventData)
    {
        ApplyHandlePosition(eventData);
    }

    private void ApplyHandlePosition(PointerEventData eventData)
    {
        if (!canvas)
        {
            canvas = GetComponentInParent<Canvas>();
        }
        // Half the range, so a pointer exactly at this object's position maps to the middle; e.g.
        // XMax 200 and a pointer 30 px right gives x 130.
        Vector2 center = new Vector2(handle.XMax, handle.YMax) * 0.5f;
        switch (canvas.renderMode)
        {
            case RenderMode.ScreenSpaceOverlay:// 如果是默认的覆盖面时
                {
                    // In overlay mode, world position is already in screen pixels, so it can be
                    // subtracted from the pointer directly.
                    Vector2 worldPosition = this.transform.position;
                    Vector2 localPositionTo = eventData.position - worldPosition;
                    Vector2 result = (localPositionTo + center);
                    handle.SetAnchorPosition(result);
                }
                return;
            case RenderMode.ScreenSpaceCamera:
            case RenderMode.WorldSpace:
                break;
            default:
                return;
        }

        // For camera or world-space canvases, the position is first projected to screen space
        // through the canvas camera.
        Vector2 worldPosition2 = RectTransformUtility.WorldToScreenPoint(this.canvas.worldCamera, this.transform.position);
        var mp2 = eventData.position - worldPosition2 ;

        Vector2 result2 = (mp2 + center);
        handle.SetAnchorPosition(result2);
    }
}
