/*
 * Base for a key rectangle on a timeline channel that can be dragged or resized. Pointer down
 * saves the mouse position, anchored position and size, then asks UpdateOperate which operation
 * the drag performs; the default is Move. Each drag applies that operation relative to the saved
 * values, clamps it to Range converted to pixels by VAEditor.GetWidthByTimespan, and then calls
 * OnValidateChannel. Pointer up resets the operation to None. One static currentEntered records
 * the hovered key across all instances, and the PointerEnter and PointerExit hooks run as it
 * changes.
 */
using UnityEngine;
/// <summary>
/// 时间线的一个征程键
/// </summary>
public abstract class TimelineChannelKeyBase : MonoBehaviour, ITimelineChannelKey, UnityEngine.EventSystems.IPointerEnterHandler, UnityEngine.EventSystems.IPointerExitHandler, UnityEngine.EventSystems.IDragHandler, UnityEngine.EventSystems.IPointerDownHandler, UnityEngine.EventSystems.IPointerUpHandler
{
    #region data
    /// <summary>
    /// Shared by every key, so at most one key counts as hovered.
    /// </summary>
    static TimelineChannelKeyBase currentEntered;
    /// <summary>
    /// The default allowed range is from time 0 with no upper bound.
    /// </summary>
    static RangeProvider defaultrange = new RangeProvider
    {
        min=0,
        max= float.PositiveInfinity,
    };
    #endregion

    #region propertise
    /// <summary>
    /// 是否存在鼠标悬浮组件
    /// </summary>
    public static bool IsHover { get {return currentEntered;}}
    /// <summary>
    /// 当前操作
    /// </summary>
    public KeyOperate Operation
    {
        get;
        protected set;
    }
    /// <summary>
    /// 操作范围
    /// </summary>
    public virtual RangeProvider Range
    {
        get
        {
            return defaultrange;
        }
    }
    /// <summary>
    /// 当前实际矩形
    /// </summary>
    public RectTransform Rect
    {
        get
        {
            if (!m_rect)
                m_rect = transform as RectTransform;
            return m_rect;
        }
    }
    /// <summary>
    /// 当前矩形是否被悬浮
    /// </summary>
    public bool isHover { get {return IsHover && currentEntered==this;} }
    #endregion

    #region Data
    /// <summary>
    /// 矩形缓存
    /// </summary>
    private RectTransform m_rect;
    /// <summary>
    /// Blocks Move only; resizing still works while locked.
    /// </summary>
    public bool LockDragMove;
    protected Vector2 mouseDownPosition;
    protected Vector2 anchorPositionOrigin;
    protected Vector2 sizeOrigin;

    public enum KeyOperate
    {
        None,
        Move,
        ResizeL,
        ResizeR
    }

    #endregion

    #region UnityMothod
    public void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        switch (Operation)
        {
            case KeyOperate.Move:
                MoveKey(eventData);
                break;
            case KeyOperate.ResizeL:
                resizeLeftSide(eventData);
                break;
            case KeyOperate.ResizeR:
                resizeRightSide(eventData);
                break;
            case KeyOperate.None:
                break;
        }
        // Runs after every drag event, including when no operation is active.
        OnValidateChannel();
    }
    /// <summary>
    /// 修改当前组件右侧大小
    /// </summary>
    /// <param name="eventData"></param>
    private void resizeRightSide(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // The drag is limited so the width never falls below MiniSize and the right edge never
        // passes the range end. For example, size 100, anchor 200 and a range end at 400 px allow
        // drags from -90 to 150.
        var min = MiniSize - sizeOrigin.x;
        var max = VAEditor.GetWidthByTimespan(Range.max) - sizeOrigin.x/2 - anchorPositionOrigin.x;
        resize(eventData,  min,max, 1);
    }
    /// <summary>
    /// 修改当前组件左侧大小
    /// </summary>
    /// <param name="eventData"></param>
    private void resizeLeftSide(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // The drag is limited so the left edge stays at or after the range start and the width
        // keeps at least MiniSize. With multi -1, a positive drag shrinks the width.
        var min = VAEditor.GetWidthByTimespan(Range.min) - anchorPositionOrigin.x + sizeOrigin.x / 2;
        var max = sizeOrigin.x - MiniSize;
        resize(eventData, min, max, -1);
    }
    private void resize(UnityEngine.EventSystems.PointerEventData eventData, float min, float max,int multi)
    {
        var dragDirect = eventData.position - mouseDownPosition;
        dragDirect.y = 0;
        dragDirect.x = Mathf.Clamp(dragDirect.x, min, max);
        // The width changes by the whole drag while the centre moves by half of it, so the
        // opposite edge stays in place.
        Rect.sizeDelta = sizeOrigin + multi * dragDirect;
        Rect.anchoredPosition = anchorPositionOrigin + dragDirect / 2;
    }
    /// <summary>
    /// 拖动组件
    /// </summary>
    /// <param name="eventData"></param>
    private void MoveKey(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if(LockDragMove)
            return;
        // Moves the centre horizontally, clamped so the whole rectangle stays inside the range at
        // its current width.
        Vector2 op = eventData.position - mouseDownPosition;
        Vector2 sizeDelta = Rect.sizeDelta;
        op.y = 0;
        op += anchorPositionOrigin;
        var min =VAEditor.GetWidthByTimespan( Range.min) + sizeDelta.x / 2;
        var max =VAEditor.GetWidthByTimespan (Range.max) - sizeDelta.x / 2;
        op.x = Mathf.Clamp(op.x, min, max);
        Rect.anchoredPosition = op;
    }


    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        mouseDownPosition = eventData.position;
        anchorPositionOrigin = Rect.anchoredPosition;
        sizeOrigin = Rect.sizeDelta;
        UpdateOperate(eventData);
    }


    public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // Entering a key first runs the previously hovered key's exit hook.
        currentEntered?.PointerExit();
        currentEntered = this;
        currentEntered.PointerEnter();
    }

    public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // Only the current key clears the hover, so a late exit from an earlier key does not clear
        // a newer one.
        if (isHover)
        {
            PointerExit();
            currentEntered = null;
        }
    }

    public void UnLockLocation()
    {
        LockDragMove = false;
    }

    public void LockLocation()
    {
        LockDragMove = true;
    }

    protected virtual void UpdateOperate(UnityEngine.EventSystems.PointerEventData eventData)
    {
        Operation = KeyOperate.Move;
    }

    /// <summary>
    /// Minimum width in pixels; subclasses may override it.
    /// </summary>
    protected virtual float MiniSize { get; } = 10f;
    
    #endregion
    public void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
    {
        Operation = KeyOperate.None;
    }
    #region Mothods
    protected abstract void OnValidateChannel();

    protected virtual void PointerEnter() { }
    protected virtual void PointerExit() { }
    #endregion
}

/// <summary>
/// Minimum and maximum time of a key. Callers convert these times to pixels with
/// VAEditor.GetWidthByTimespan.
/// </summary>
public struct RangeProvider
{
    public float min;
    public float max;
    public override string ToString()
    {
        return $"#min={min},max={max};";
    }
}
