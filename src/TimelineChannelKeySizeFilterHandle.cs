/*
 * Drag handle for the size filter: each drag step clamps its x to the parent's range for this id,
 * then marks the parent dirty for its next fixed step.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TimelineChannelKeySizeFilterHandle : DragMoveGraphicAnchorPosition
{
    [SerializeField] TimelineChannelKeySizeFilter parent;
    [SerializeField] int id;

    protected override void OnMouseDrag(PointerEventData eventData)
    {
        var range = parent.GetRange(id);

        var nextp = Rect.anchoredPosition;
        nextp.x = Mathf.Clamp(nextp.x, range.min, range.max);

        Rect.anchoredPosition = nextp;

        parent.SetDirty(id);
    }


}
