/*
 * Relays pointer and drag events from part of a timeline clip to the shared ContentEditor gui. The
 * clip is found among the parents when the component is enabled. Each event is dropped when no
 * clip was found. Pointer down selects the clip's rect and forwards the event, then overrides the
 * down state with this component's own handle.
 */
using TalbevikCor.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ContentEditorHoverGUI : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [SerializeField]
    ContentEditorGUIHandles.ContentEditorGUIHandle handle = ContentEditorGUIHandles.ContentEditorGUIHandle.None;

    private TimelineEditorable_Clip parent;

    private void OnEnable()
    {
        parent = GetComponentInParent<TimelineEditorable_Clip>();
    }

    private void OnDisable()
    {
        parent = null;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (parent)
        {
            // Makes the parent clip the edit target before the shared gui starts dragging.
            ContentEditor.SetEdit(parent);
            parent.State.isDraging = true;
            ContentEditor.Singleton.gui.OnBeginDrag(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (parent)
        {
            ContentEditor.Singleton.gui.OnDrag(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (parent)
        {
            parent.State.isDraging = false;
            ContentEditor.Singleton.gui.OnEndDrag(eventData);
            // Saves and ends editing only if this clip is still the selected one.
            if (ContentEditor.Singleton.Selection.CurrentActive == parent)
            {
                ContentEditor.HoveredEndSaveData();
                ContentEditor.SetEdit(null);
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (parent)
        {
            ContentEditor.Singleton.UpdateSelectedRect(parent.Rect);
            // With no drag threshold, drag events start on the first movement, so small moves
            // still resize or move.
            eventData.useDragThreshold = false;
            ContentEditor.Singleton.gui.OnPointerDown(eventData);
            // Must follow OnPointerDown, which sets the state from the hovered handle and would
            // otherwise replace this one.
            ContentEditor.Singleton.gui.SetDownState(handle);
        }
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if (parent)
        {
            ContentEditor.Singleton.gui.OnPointerUp(eventData);
        }
    }

}
