/*
 * Mirrors one target RectTransform's world position, rotation and size with an editor frame, and
 * turns pointer drags into changes of the target. Drags on the frame move the target, and drags on
 * its handles resize or rotate it. Each drag saves the target's starting values at begin, and
 * every OnDrag recomputes from those values plus the total pointer offset since press, so errors
 * never pile up. SourceRectPositionChange then copies the target back onto the frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 2D 编辑器里唯一的编辑框: 盖在选中对象 (Target) 上, 拖动框移动对象, 拖动九个边角手柄缩放或旋转对象.
/// 对象从别处改变后调用 SourceRectPositionChange 让框跟上.
/// </summary>
public class SingleInstance2DEditorEditorRect : RectMonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to awaken wins; OnDestroy clears it only while it still
    /// points here.
    /// </summary>
    public static SingleInstance2DEditorEditorRect singleton { get; private set; }

    public RectTransform Target { get; private set; }

    /// <summary>
    /// 鼠标所在的手柄, 没有为 null.
    /// </summary>
    public SingleInstance2DEditorEditorRectEdgeHandle HoveredHandle { get; private set; }

    private Vector2 beginPosition;
    private Vector2 beginSize;
    private float beginAngle;
    private EdgeHandleType dragType;

    protected override void Awake()
    {
        singleton = this;
    }

    protected override void OnDestroy()
    {
        if (singleton == this) singleton = null;
    }

    public void Enable(RectTransform target)
    {
        Target = target;
        gameObject.SetActive(true);
        SourceRectPositionChange();
    }

    public void Disable()
    {
        Target = null;
        HoveredHandle = null;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 框的位置, 旋转和大小跟随 Target.
    /// </summary>
    public void SourceRectPositionChange()
    {
        if (!Target) return;
        Rect.position = Target.position;
        Rect.rotation = Target.rotation;
        Rect.sizeDelta = Target.rect.size;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!Target) return;
        beginPosition = Target.anchoredPosition;
    }

    /// <summary>
    /// 对象移动指针走过的距离.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (!Target) return;
        // Adds the whole offset from the press point, not the per-frame delta, to the position
        // saved at drag start.
        Target.anchoredPosition = beginPosition + (eventData.position - eventData.pressPosition);
        SourceRectPositionChange();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        SourceRectPositionChange();
    }

    public void OnBeginDrag(SingleInstance2DEditorEditorRectEdgeHandle handle, PointerEventData eventData)
    {
        if (!Target) return;
        beginPosition = Target.anchoredPosition;
        beginSize = Target.sizeDelta;
        beginAngle = Target.localEulerAngles.z;
        dragType = handle.GetHandleType();
    }

    /// <summary>
    /// 旋转: 对象转过指针绕对象中心转过的角度. 缩放: 手柄那一边跟着指针走, 对边不动;
    /// 例: 拖右中手柄向右 10, 宽加 10, 中心在父节点里右移 10 * pivot.x.
    /// </summary>
    public void OnDrag(SingleInstance2DEditorEditorRectEdgeHandle handle, PointerEventData eventData)
    {
        if (!Target) return;
        if (dragType == EdgeHandleType.rotate)
        {
            Vector2 center = RectTransformUtility.WorldToScreenPoint(null, Target.position);
            Vector2 from = eventData.pressPosition - center, to = eventData.position - center;
            // The atan2 of the cross and dot products gives the signed angle from the press vector
            // to the current one, within -180..180 and counterclockwise-positive; for example,
            // from (1,0) to (0,1) it gives 90.
            float angle = (float)System.Math.Atan2(from.x * to.y - from.y * to.x, from.x * to.x + from.y * to.y) * Mathf.Rad2Deg;
            var euler = Target.localEulerAngles;
            euler.z = beginAngle + angle;
            Target.localEulerAngles = euler;
        }
        else if (dragType == EdgeHandleType.resize && handle.Anchor != EdgeHandleAnchor.none)
        {
            int index = (int)handle.Anchor;
            // Reads anchor values 0..8 as a 3x3 grid, row by row from the top, with y pointing up.
            // Index 5 gives dir (1,0), index 0 gives (-1,1), and index 4 gives (0,0), which
            // changes nothing.
            var dir = new Vector2(index % 3 - 1, 1 - index / 3);
            var rotation = Quaternion.Euler(0, 0, beginAngle);
            // Undoing the start rotation expresses the pointer offset in the object's own axes, so
            // a side handle still widens a turned object.
            Vector2 local = Quaternion.Inverse(rotation) * (eventData.position - eventData.pressPosition);
            var grow = new Vector2(dir.x * local.x, dir.y * local.y);
            var size = beginSize + grow;
            // Clamps the size at zero and recomputes grow, so the position shift follows the
            // clamped size rather than the raw pointer.
            size = new Vector2(Mathf.Max(0f, size.x), Mathf.Max(0f, size.y));
            grow = size - beginSize;
            var pivot = Target.pivot;
            // The pivot decides how far the position moves to keep the opposite edge still. With a
            // rightward drag and grow.x of 10, pivot.x 0.5 shifts by 5, and pivot.x 0 shifts by 0
            // because the left edge is the pivot.
            var shift = new Vector2(
                dir.x > 0 ? pivot.x * grow.x : dir.x < 0 ? -(1 - pivot.x) * grow.x : 0,
                dir.y > 0 ? pivot.y * grow.y : dir.y < 0 ? -(1 - pivot.y) * grow.y : 0);
            Target.sizeDelta = size;
            // Rotates the shift back, so it runs along the object's turned axes in the parent.
            Target.anchoredPosition = beginPosition + (Vector2)(rotation * shift);
        }
        SourceRectPositionChange();
    }

    public void OnEndDrag(SingleInstance2DEditorEditorRectEdgeHandle handle, PointerEventData eventData)
    {
        dragType = EdgeHandleType.none;
        SourceRectPositionChange();
    }

    public void NotifyEnter(SingleInstance2DEditorEditorRectEdgeHandle handle)
    {
        HoveredHandle = handle;
    }

    public void NotifyExit(SingleInstance2DEditorEditorRectEdgeHandle handle)
    {
        // Clears only if the exiting handle is the hovered one, so a late exit does not erase a
        // newer enter.
        if (HoveredHandle == handle) HoveredHandle = null;
    }
}
