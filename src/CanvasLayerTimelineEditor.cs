/*
 * A single shared editor tracks which clip the pointer is over and which clip a drag edits.
 * BeforeDrag records the clip's starting x and width. On each call, OnPointerDrag recomputes both
 * from those starting values plus the total pointer offset. EndDrag asks the clip to commit its
 * new timing. The static pointer callbacks only update the hovered clip, and GUITagChanged copies
 * it into the target while no drag is running.
 */
using UnityEngine;

/// <summary>
/// 拖动画布层时间轴上的动画条：拖主体平移整条，拖左端(AAA)改开始时间，拖右端(DDD)改结束时间。
/// 进场、退场块的长度属于动画条自己，这里不改。松开时动画条通知监听者读取新的时间。
/// </summary>
public class CanvasLayerTimelineEditor
{
    static CanvasLayerTimelineEditor instance;

    public static CanvasLayerTimelineEditor GetInstance()
    {
        if (instance == null)
        {
            instance = new CanvasLayerTimelineEditor();
        }
        return instance;
    }

    CanvasLayerAnimateInfoClip hovered;
    CanvasLayerAnimateInfoClip target;
    bool dragging;
    float beginX;
    float beginWidth;

    public static void PointerEnter(CanvasLayerAnimateInfoClip clip)
    {
        GetInstance().hovered = clip;
    }

    public static void PointerExit(CanvasLayerAnimateInfoClip clip)
    {
        var editor = GetInstance();
        if (editor.hovered == clip)
        {
            editor.hovered = null;
        }
    }

    /// <summary>
    /// 指针移到了另一个部位：不在拖动时，要编辑的动画条换成指针下的那一条。
    /// </summary>
    public void GUITagChanged()
    {
        if (!dragging)
        {
            target = hovered;
        }
    }

    public void BeforeDrag()
    {
        if (!target)
        {
            target = hovered;
        }
        if (!target)
        {
            return;
        }
        dragging = true;
        beginX = target.Rect.anchoredPosition.x;
        beginWidth = target.Rect.sizeDelta.x;
    }

    /// <summary>
    /// change 是从按下到现在的总位移（像素）。开始时间不早于 0，长度不短于进场加退场。
    /// </summary>
    public void OnPointerDrag(Vector2 change, TimelineGraphicTag tag)
    {
        if (!dragging || !target)
        {
            return;
        }
        // The left bound in pixels is the player offset converted through Time2Pixel.
        float minX = Player.Offset * Player.Time2Pixel;
        var ab = target.GetABLength();
        // The minimum width is the in-block plus out-block lengths in pixels: blocks of 0.5 and
        // 0.5 at a Time2Pixel of 100 give 100 pixels.
        float minWidth = (ab[0] + ab[1]) * Player.Time2Pixel;
        float x = beginX;
        float width = beginWidth;
        switch (tag)
        {
            case TimelineGraphicTag.Body:
                x = Mathf.Max(minX, beginX + change.x);
                break;
            case TimelineGraphicTag.AAA:
                // The right edge stays fixed while the left edge moves, so x is capped where the
                // remaining width would drop below minWidth.
                x = Mathf.Clamp(beginX + change.x, minX, beginX + beginWidth - minWidth);
                width = beginX + beginWidth - x;
                break;
            case TimelineGraphicTag.DDD:
                width = Mathf.Max(minWidth, beginWidth + change.x);
                break;
            default:
                return;
        }
        var position = target.Rect.anchoredPosition;
        position.x = x;
        target.Rect.anchoredPosition = position;
        var size = target.Rect.sizeDelta;
        size.x = width;
        target.Rect.sizeDelta = size;
    }

    public void EndDrag()
    {
        if (dragging && target)
        {
            target.UpdateAnimateInfoImmediately();
        }
        dragging = false;
    }
}
