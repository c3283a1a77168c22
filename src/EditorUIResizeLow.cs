/*
 * A draggable horizontal handle that sets the bottom padding of the main scene rect. Dragging
 * moves the handle only vertically and writes its clamped y position into SceneMainRectToCamera's
 * bottom padding. SetDirty does the reverse and moves the handle to match the current padding.
 * Pointer enter and exit highlight the handle, and the isDraging and isHovered flags keep the
 * highlight on while a drag continues outside it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EditorUIResizeLow : RectMonoBehaviour, IBeginDragHandler, IEventSystemHandler, IDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler
{
    bool isDraging;
    Vector2 originPosition;
    Vector2 originAnchoredPosition;

    public static int minLowValue=43;
    /// <summary>
    /// The lowest position is at least minLowValue and at most this fraction of the canvas height.
    /// </summary>
    public static float maxHeightRatio = 0.75f;

    bool isHovered;
    Color normalColor = new Color(1,1,1,0);
    Color hoveredColor =  new Color(64f/255,116f / 255 , 245f / 255, 0.5f) ;

    protected Graphic mainGraphic;
    private RectTransform canvasRect;

    protected override void Start()
    {
        base.Start();
        mainGraphic = GetComponentInChildren<Graphic>();
        mainGraphic.color = normalColor;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isDraging = true;
        originPosition = eventData.pressPosition;
        originAnchoredPosition = Rect.anchoredPosition;
        
    }

    public void OnDrag(PointerEventData eventData)
    {
        // The offset is measured from the press point and added to the position stored at drag
        // start, so it does not build up from frame to frame. x is zeroed to keep the motion
        // vertical.
        var direction = eventData.position - eventData.pressPosition ;
        direction.x = 0;
        var pos = originAnchoredPosition + direction* Player.ScreenPixelScale;
        pos.y = ClampResizePosition((int)pos.y);
        Rect.anchoredPosition = pos;
        UpdatePadding();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isDraging = false;
        // The highlight stays on after a drag only if the pointer is still over the handle.
        if (!isHovered)
        {
            mainGraphic.color = normalColor;
        }
        UpdatePadding();
    }

    /// <summary>
    /// Writes only the bottom padding, leaving the other sides of the existing RectOffset
    /// unchanged.
    /// </summary>
    private void UpdatePadding()
    {
        SceneMainRectToCamera rect = SceneMainRectToCamera.Singleton;
        RectOffset rectOffset = rect.Padding;
        int lowOffset = (int)Rect.anchoredPosition.y;
        lowOffset = ClampResizePosition(lowOffset);
        rectOffset.bottom = lowOffset;
        rect.UpdatePadding(rectOffset);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        mainGraphic.color = hoveredColor;
        isHovered = true; 
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isHovered = false;
        if (!isDraging)
        {
            mainGraphic.color = normalColor;
        }

    }

    /// <summary>
    /// Pulls the handle to the stored padding. It returns early when no SceneMainRectToCamera
    /// singleton exists.
    /// </summary>
    internal void SetDirty()
    {
        var  rect = SceneMainRectToCamera.Singleton;
        if (!rect)
        {
            return;
        }

        var rectOffset = rect.Padding;
        var anchor = Rect.anchoredPosition;
        anchor.y = ClampResizePosition(rectOffset.bottom);
        Rect.anchoredPosition = anchor;
    }

    /// <summary>
    /// With a canvas 1080 high, the maximum is 810, so 900 becomes 810 and 20 becomes 43. The
    /// minimum is applied last, so on a canvas 40 high (maximum 30) the result is still 43.
    /// </summary>
    private int ClampResizePosition(int input)
    {
        if (!canvasRect)
        {
            // The canvas rect is looked up once, on first use, and cached.
            canvasRect = GetComponentInParent<Canvas>().transform as RectTransform;
        }
        int maxOffset = (int)(canvasRect.rect.height * maxHeightRatio);
        if (input > maxOffset)
        {
            input = maxOffset;
        }

        if (input < minLowValue)
        { 
            input = minLowValue;
        } 
        return input;
    }
}
