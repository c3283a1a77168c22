/*
 * Draws a canvas-layer clip on the timeline as a bar with an entry block on the left and an exit
 * block on the right, each sized from an animation's duration through Player.Time2Pixel. SetBegin
 * must run before SetExit, because SetExit reads StartAnim.StartTime to get the clip's span and
 * then sizes and places the whole bar and fits the body between the two blocks. GetStartEnd and
 * GetABLength turn the laid-out pixel geometry back into seconds. Pointer enter and exit are
 * passed on to CanvasLayerTimelineEditor.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class CanvasLayerAnimateInfoClip : RectMonoBehaviour,
   IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private CanvasLayerAnimateInfoClipBlock left;

    [SerializeField]
    private CanvasLayerAnimateInfoClipBlock right;

    [SerializeField]
    private RectTransform body;

    public UnityEvent onValueChanged = new UnityEvent();

    public ICanvasAnimate ExitAnim { get; private set; }
    public ICanvasAnimate StartAnim { get; private set; }

    protected override void Start()
    {
        left.SetText();
        right.SetText();

        left.onClicked.AddListener(ChangeAnimateEnter);
        right.onClicked.AddListener(ChangeAnimateExit);
    }


    private void ChangeAnimateExit()
    {
    }

    private void ChangeAnimateEnter()
    {
    }




    internal void SetBegin(ICanvasAnimate anim2)
    {
        // Block width is duration times pixels per second; for example, 2 s at 50 px/s gives a 100
        // px entry block.
        var length = Player.Time2Pixel * anim2.Duration;
        left.SetLength(length);
        left.SetText(anim2.DisplayName);
        StartAnim = anim2;
    }

    internal void SetExit(ICanvasAnimate anim)
    {
        var length = Player.Time2Pixel * anim.Duration;
        right.SetLength(length);
        right.SetText(anim.DisplayName);
        ExitAnim = anim;

        // The span runs from the entry animation's start to the end of the exit animation, so
        // StartAnim must already be set or this line throws a NullReferenceException.
        var start = StartAnim.StartTime;
        var end = ExitAnim.StartTime + ExitAnim.Duration;

        setDirty(start, end);
    }

    internal void RefershImmediately()
    {
        // Re-applies both stored animations in the order SetExit depends on, so that changed
        // durations or start times are read again.
        this.SetBegin(StartAnim);
        this.SetExit(ExitAnim);
    }

    internal void UpdateAnimateInfoImmediately()
    {
        onValueChanged.Invoke();
    }

    private void setDirty(float start, float end)
    {
        var during = end - start;
        var length = Player.Time2Pixel * during;
        var size = Rect.sizeDelta;
        size.x = length;
        Rect.sizeDelta = size;

        // The timeline offset is added to the start time before scaling, so the bar moves with the
        // timeline's offset.
        var x = (Player.Offset + start) * Player.Time2Pixel;
        Rect.anchoredPosition = new Vector2(x, 0);

        // Insets the body by each block's width so that it fills the gap between them; a 300 px
        // bar with 100 px and 50 px blocks leaves a 150 px body.
        body.offsetMax = new Vector2(-right.GetLength(), 0);
        body.offsetMin = new Vector2(left.GetLength(), 0);

    }

    public float[] GetABLength()
    {
        // Returns {entry length, exit length} in seconds, converted from the blocks' pixel widths.
        return new float[] { left.GetLength() * Player.Pixel2Time, right.GetLength() * Player.Pixel2Time };
    }

    public float[] GetStartEnd()
    {
        // Follows setDirty's placement formula in reverse: the pixel x is scaled by Pixel2Time and
        // the offset is removed. The end is the start plus the bar width in seconds.
        var start = Rect.anchoredPosition.x * Player.Pixel2Time - Player.Offset;
        var end = Rect.rect.size.x * Player.Pixel2Time + start;

        return new[] { start, end };
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        CanvasLayerTimelineEditor.PointerExit(this);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        CanvasLayerTimelineEditor.PointerEnter(this);
    }
}
