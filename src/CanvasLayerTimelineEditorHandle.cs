/*
 * Drives one timeline bar of a canvas layer: it positions and sizes the bar and its child handle
 * graphics from times, and tracks which handle the pointer is over. Child GUI components forward
 * their pointer events here. Enter and exit events update activeCurrent or the bodyCast flag. On
 * each Update the active handle is chosen, preferring a specific handle and falling back to the
 * main body, unless a pointer press has locked the choice. When the choice changes, the old handle
 * is dimmed, the new one is highlighted, the tag is updated and the editor gets GUITagChanged.
 * Drags are wrapped in editor.BeforeDrag and EndDrag and report the pointer offset with the
 * current tag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CanvasLayerTimelineEditorHandle : RectMonoBehaviour
{
    private TimelineGraphicTag lastActiveTag;
    /// <summary>
    /// True from the begin-drag event until the end-drag event.
    /// </summary>
    public bool isDraging { get; private set; }
    /// <summary>
    /// Tag of the highlighted handle: WaitUpdate after HideAllGraphics, and None when nothing is
    /// hovered.
    /// </summary>
    public TimelineGraphicTag Handle => lastActiveTag;
    /// <summary>
    /// Set while the pointer is over a Body-tagged element; main is used as the fallback when no
    /// specific handle is hovered.
    /// </summary>
    bool bodyCast;
    CanvasLayerTimelineEditorHandleGUI lastActive;
    CanvasLayerTimelineEditorHandleGUI activeCurrent;
    /// <summary>
    /// Set on pointer down and cleared on pointer up. It freezes the highlighted handle during a
    /// press or drag, so moving off the handle does not change the tag mid-drag.
    /// </summary>
    bool lockHandle = false;

    [SerializeField] float itemHeight = 24;

    [SerializeField] CanvasLayerTimelineEditorHandleGUI A;
    [SerializeField] CanvasLayerTimelineEditorHandleGUI B;
    [SerializeField] CanvasLayerTimelineEditorHandleGUI C;
    [SerializeField] CanvasLayerTimelineEditorHandleGUI D;
    [SerializeField] CanvasLayerTimelineEditorHandleGUI aa;
    [SerializeField] CanvasLayerTimelineEditorHandleGUI bb;
    [SerializeField] CanvasLayerTimelineEditorHandleGUI main;

    CanvasLayerTimelineEditor m_Editor;
    CanvasLayerTimelineEditor editor
    {
        get
        {
            // Fetched lazily from GetInstance and cached after the first access.
            if (m_Editor == null) m_Editor = CanvasLayerTimelineEditor.GetInstance();
            return m_Editor;
        }
    }

    /// <summary>
    /// SetVisible(false) only dims each graphic to alpha 0.1. Because lastActive is cleared, the
    /// next Update re-enters whichever handle is hovered.
    /// </summary>
    public void HideAllGraphics()
    {
        lastActiveTag = TimelineGraphicTag.WaitUpdate;
        lastActive = null;
        A.SetVisible(false);
        B.SetVisible(false);
        C.SetVisible(false);
        D.SetVisible(false);
        aa.SetVisible(false);
        bb.SetVisible(false);
        main.SetVisible(false);
    }
    protected virtual void Update()
    {
        updateLasetActive();
    }
    /// <summary>
    /// Update Timeline.
    /// </summary>
    public void UpdateGraphic(float startTime, float duration, float entertime, float exittime)
    {
        // A negative start is clamped to 0 and a warning is logged.
        if (startTime < 0f)
        {
            Debug.LogWarning("Clamp start time");
            startTime = 0f;
        }
        { 
            var posX = (startTime + Player.Offset) * Player.Time2Pixel;
            var currentPos = Rect.anchoredPosition;
            currentPos.x = posX;
            Rect.anchoredPosition = currentPos;
        }
        A.Rect.anchoredPosition = new Vector2(0, 0);
        B.Rect.anchoredPosition = Vector2.right * entertime * Player.Time2Pixel;
        C.Rect.anchoredPosition = Vector2.left * exittime * Player.Time2Pixel;
        D.Rect.anchoredPosition = Vector2.zero;
        aa.Rect.sizeDelta= new Vector2(entertime * Player.Time2Pixel,itemHeight);
        bb.Rect.sizeDelta= new Vector2(exittime * Player.Time2Pixel,itemHeight);
        Rect.sizeDelta = new Vector2(duration * Player.Time2Pixel, itemHeight);
    }

    private void updateGUIProperties()
    {
        switch (lastActiveTag)
        {
            case TimelineGraphicTag.None:
                break;
            case TimelineGraphicTag.AAA:
                break;
            case TimelineGraphicTag.BBB:
                break;
            case TimelineGraphicTag.CCC:
                break;
            case TimelineGraphicTag.DDD:
                break;
            case TimelineGraphicTag.aaa:
                break;
            case TimelineGraphicTag.bbb:
                break;
            case TimelineGraphicTag.Body:
                break;
        }
    }
    private void makePointerRecord()
    {
        isDraging = true;
        editor.BeforeDrag();
    }
    private void makeEditorRecord()
    { 
        editor.EndDrag();
        isDraging = false;
    }
    private void OutChanges(Vector2 change)
    {
        editor.OnPointerDrag(change,lastActiveTag);
    }















    #region GUI PointerEvent

















    internal void OnBeginDrag(CanvasLayerTimelineEditorHandleGUI item, PointerEventData eventData)
    {
        checkGUIChange(item);
        makePointerRecord();
    }
    internal void OnDrag(CanvasLayerTimelineEditorHandleGUI item, PointerEventData eventData)
    {
        checkGUIChange(item);
        updateGUIProperties();
        // The delta is measured from the press position, not from the last frame, so the editor
        // receives the total offset since the press.
        var delta = eventData.position - eventData.pressPosition;
        OutChanges(delta);
    }
    internal void OnEndDrag(CanvasLayerTimelineEditorHandleGUI item, PointerEventData eventData)
    {
        checkGUIChange(item);
        makeEditorRecord();
    }
    internal void OnPointerClick(CanvasLayerTimelineEditorHandleGUI item, PointerEventData eventData)
    {
        checkGUIChange(item);

    }
    internal void OnPointerUp (CanvasLayerTimelineEditorHandleGUI item, PointerEventData eventData)
    {
        checkGUIChange(item);
        unlockLastActive();

    }
    internal void OnPointerDown(CanvasLayerTimelineEditorHandleGUI item, PointerEventData eventData)
    {
        checkGUIChange(item);
        lockLastActive();

    }
    internal void OnPointerEnter(CanvasLayerTimelineEditorHandleGUI item, PointerEventData eventData)
    {
        AddEnter(item);
        checkGUIChange(item);
    }
    internal void OnPointerExit(CanvasLayerTimelineEditorHandleGUI item, PointerEventData eventData)
    {
        RemoveEnter(item);
        checkGUIChange(item);
    }
    
    /// <summary>
    /// A Body enter only sets bodyCast, so the body never replaces a specific handle in
    /// activeCurrent.
    /// </summary>
    private void AddEnter(CanvasLayerTimelineEditorHandleGUI item)
    {
        if (item.pointerTag == TimelineGraphicTag.Body)
        {
            bodyCast = true;
            return;
        }

        activeCurrent = item;
    }
    private void RemoveEnter(CanvasLayerTimelineEditorHandleGUI item)
    {
        if (item.pointerTag == TimelineGraphicTag.Body)
        {
            bodyCast = false;
            return;
        }

        // Clears activeCurrent only if it is still this item, so an exit that arrives after
        // another handle's enter does not wipe out the newer handle.
        if (activeCurrent == item)
        {
            activeCurrent = null;
        }
    }
    private void lockLastActive()
    {
        lockHandle = true;
    }
    private void unlockLastActive()
    {
        lockHandle = false;
    }

    #endregion

    #region Value Changes Func
    /// <summary>
    /// Priority order: the hovered specific handle first, then main if the body is hovered,
    /// otherwise null.
    /// </summary>
    private CanvasLayerTimelineEditorHandleGUI GetTrueActive()
    {
        if(activeCurrent)
        {
            return activeCurrent;
        }
        else if (bodyCast)
        {
            return main;
        }
        else
            return null;
    }
    private void checkGUIChange(CanvasLayerTimelineEditorHandleGUI item)
    {
    }
    private void updateLasetActive()
    {
        // While locked, the highlight and tag stay as they were at pointer down.
        if (lockHandle)
            return;
        CanvasLayerTimelineEditorHandleGUI active = GetTrueActive();
        if (active != lastActive)
        { 
            // onLeave ignores its argument and dims the current lastActive before OnEnter replaces
            // it.
            onLeave(lastActive);
            OnEnter(active);
        }
    }

    private void OnEnter(CanvasLayerTimelineEditorHandleGUI item)
    {
        lastActive = item;
        if (lastActive)
        { 
            lastActiveTag = item.pointerTag;
        }
        else
        { 
            // A null item leaves nothing highlighted and sets the tag to None; GUITagChanged is
            // still called.
            lastActiveTag = TimelineGraphicTag.None;
        }
        if (lastActive)
        {
            lastActive.SetVisible(true);
        }
        editor.GUITagChanged();
    }
    private void onLeave(CanvasLayerTimelineEditorHandleGUI item)
    {
        if (lastActive)
        { 
            lastActive.SetVisible(false);
        }
    }
    #endregion
}
