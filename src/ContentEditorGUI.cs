/*
 * Turns pointer input on a timeline clip box into moves and resizes. Pointer down records the
 * start screen position, anchored position, size and active handle. Each drag measures the
 * pointer's travel from that start and runs a left-edge resize, right-edge resize or move, chosen
 * by the recorded handle. Horizontal edges snap through ContentEditor.TestHit, and each change is
 * reported through OnSizeChanged or OnPositionChanged. A quick left release on the center handle
 * is sorted into a single or double click by a deadline and a polling coroutine. Pointer down must
 * come before any drag, since the drag math reads the values it records.
 */
using TalbevikCor.Unity;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ContentEditorGUI : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler, IBeginDragHandler, IEndDragHandler
{
    [SerializeField] GameObject handleL, handleR;

    AABB.Object Object;

    /// <summary>
    /// Reads the handle under the pointer from the shared ContentEditorGUIHandles state, or None
    /// when no handle is hovered.
    /// </summary>
    public ContentEditorGUIHandles.ContentEditorGUIHandle flag => ContentEditorGUIHandles.Flag;

    private class UnityVe2Event : UnityEvent<Vector2> { }
    public UnityEvent<Vector2> OnSizeChanged = new UnityVe2Event();
    public UnityEvent<Vector2> OnPositionChanged = new UnityVe2Event();

    private RectTransform m_Rect;

    bool isDown;
    bool hasDrag;
    /// <summary>
    /// Chooses which operation OnDrag runs; it is set from the hovered handle at pointer down and
    /// can then be overridden through SetDownState.
    /// </summary>
    ContentEditorGUIHandles.ContentEditorGUIHandle downState;
    public ContentEditorGUIHandles.ContentEditorGUIHandle DownState => downState;
    Vector2 downPosition;
    PointerEventData.InputButton downButton;
    Vector2 downAnchor;
    Vector2 downSize;
    /// <summary>
    /// Deadline for a release to count as a click, set to half a second after pointer down.
    /// </summary>
    private float pointerDownCheck;
    /// <summary>
    /// Deadline for a second click; zero means no click is pending.
    /// </summary>
    private float doubleClickCheckTime;

    /// <summary>
    /// The cast is cached on first use.
    /// </summary>
    public RectTransform Rect
    {
        get
        {
            if (!m_Rect)
                m_Rect = transform as RectTransform;
            return m_Rect;
        }
    }

    public bool isDraging => hasDrag;

    public float Width => Rect.rect.size.x;

    public float BeginPosition => Rect.anchoredPosition.x;

    public float EndPosition => BeginPosition + this.Width;

    void OnDestroy()
    {
    }

    /// <summary>
    ///  resize size-delta.
    /// </summary>
    void ResizeRight(PointerEventData eventData)
    {
        // Width grows by the horizontal travel and height keeps its pointer-down value. If TestHit
        // reports a hit between the old and new right edges, the width is set so the right edge
        // lands on it. Example: anchor x 100, size 50, travel +20 gives width 70; a hit at 160
        // gives width 60.
        Vector2 changes = GetChanges(eventData);

        Vector2 newSize = Vector2.right * changes.x + downSize;
        float hit;
        float TargetValue = Rect.anchoredPosition.x + downSize.x;
        float TargetValueBias = Rect.anchoredPosition.x + newSize.x;
        if (ContentEditor.TestHit(TargetValue, TargetValueBias, out hit))
        {
            newSize.x = hit - Rect.anchoredPosition.x;
        }

        Rect.sizeDelta = newSize;

        OnSizeChanged?.Invoke(Rect.sizeDelta);
    }

    void DragMove(PointerEventData eventData)
    {
        // Only x moves. A left move tests the left edge's path and a right move tests the right
        // edge's path, so whichever edge leads snaps to a hit.
        Vector2 changes = GetChanges(eventData);

        Vector2 newanchor = downAnchor + Vector2.right * changes.x;
        float hit;
        if (changes.x < 0 && ContentEditor.TestHit(downAnchor.x, newanchor.x, out hit))
        {
            newanchor.x = hit;
        }
        // Reset so the second test starts from zero.
        hit = 0;
        if (changes.x > 0 && ContentEditor.TestHit(downAnchor.x + downSize.x, newanchor.x + downSize.x, out hit))
        {
            newanchor.x = hit - downSize.x;
        }

        // Clamping runs after snapping, so the clamp has the final word.
        newanchor = ClampAnchorP(newanchor);

        Rect.anchoredPosition = newanchor;
        OnPositionChanged?.Invoke(Rect.anchoredPosition);

    }

    private static Vector2 ClampAnchorP(Vector2 newanchor)
    {
        // The clip's start time may not fall before Player.Offset. Example: x 100, Pixel2Time 0.01
        // and Offset 2 give -1, which clamps to 0, so x becomes 2 * Time2Pixel.
        float left = newanchor.x * Player.Pixel2Time - Player.Offset;
        left = Mathf.Clamp(left, 0, float.PositiveInfinity);
        newanchor.x = (left + Player.Offset) * Player.Time2Pixel;

        return newanchor;
    }

    /// <summary>
    /// reisze position/size-delta.
    /// </summary>
    void ResizeLeft(PointerEventData eventData)
    {
        // Width never drops below 5. With a size of 50, a travel of +60 is capped at +45, which
        // moves the anchor by 45 and leaves a width of 5.
        float minSize = 5f;
        Vector2 changes = GetChanges(eventData);
        if (changes.x > downSize.x - minSize)
        {
            changes.x = downSize.x - minSize;
        }

        Vector2 newanchor = downAnchor + Vector2.right * changes.x;
        Vector2 newSize = downSize + Vector2.left * changes.x;

        float hit;
        // On a hit, the left edge snaps to it and the width is recomputed from the snap offset,
        // then held at the minimum again if the snap shrank it too far.
        if (ContentEditor.TestHit(downAnchor.x, newanchor.x, out hit))
        {
            newanchor.x = hit;
            float bias = newanchor.x - downAnchor.x;
            newSize = downSize + Vector2.left * bias;

            if (newSize.x < minSize)
            {
                newSize.x = minSize;
                bias = downSize.x - minSize;
                newanchor.x = downAnchor.x + bias;
            }
        }

        Rect.anchoredPosition = newanchor;
        Rect.sizeDelta = newSize;

        OnSizeChanged?.Invoke(Rect.sizeDelta);
        OnPositionChanged?.Invoke(Rect.anchoredPosition);
    }

    private Vector2 GetChanges(PointerEventData eventData)
    {
        // Travel since pointer down, in screen pixels, scaled into the editor's pixel space.
        Vector2 changes = eventData.position - downPosition;
        changes *= Player.ScreenPixelScale;
        return changes;
    }

    void onDoubleClick()
    {
        ContentEditor.OnEditorGuiDoubleClick();
    }

    void onSingleClick()
    {
        ContentEditor.OnEditorGuiClick();
    }

    void OnClick()
    {
        // only center.
        if (flag != ContentEditorGUIHandles.ContentEditorGUIHandle.Center) return;

        // A second click before the deadline is a double click. Zeroing the deadline also makes
        // the pending coroutine exit without raising a single click.
        if (doubleClickCheckTime > Time.time)
        {
            onDoubleClick();
            doubleClickCheckTime = 0;
        }
        else
        {
            doubleClickCheckTime = Time.time + Global.CONST.__SINGLE_DOUBLE_CLICK_TIMESPACING;
            CoroutineHelper.PushCoroutine(singleClickCheck());
        }

    }

    IEnumerator singleClickCheck()
    {
        // Polls at each frame end. It fires the single click once the deadline passes, stops if a
        // double click zeroed the deadline, and gives up 0.1 s after the spacing.
        float exittime = Time.time + Global.CONST.__SINGLE_DOUBLE_CLICK_TIMESPACING + 0.1f;
        while (exittime > Time.time)
        {
            yield return new WaitForEndOfFrame();
            if (doubleClickCheckTime < Time.time && doubleClickCheckTime > 0)
            {
                onSingleClick();
                doubleClickCheckTime = 0;
                yield break;
            }
            else if (doubleClickCheckTime == 0)
            {
                yield break;
            }
        }
        yield break;
    }

    /// <summary>
    /// Forces the move handle without needing pointer data.
    /// </summary>
    internal void DragMove()
    {
        SetDownState(ContentEditorGUIHandles.ContentEditorGUIHandle.Center);
    }

    internal void SetDownState(ContentEditorGUIHandles.ContentEditorGUIHandle handle)
    {
        downState = handle;
    }

    /// <summary>
    /// Passing true hides both edge handles so only moving remains possible.
    /// </summary>
    internal void SetStateMoveOnly(bool state = true)
    {
        handleL?.SetActive(!state);
        handleR?.SetActive(!state);
    }

    /// <summary>
    /// Returns true once after a drag and resets the flag, so a second call returns false.
    /// </summary>
    internal bool ShouldClearDirty()
    {
        if (this.hasDrag)
        {
            hasDrag = false;
            return true;
        }
        return false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (Object == null)
        {
            Object = new AABB.Object(0f, 0f);
        }

        Object.start = Rect.anchoredPosition.x;
        Object.length = Rect.rect.width;

        // Set before the switch, so even a drag with no handle counts as a drag.
        hasDrag = true;
        switch (downState)
        {
            case ContentEditorGUIHandles.ContentEditorGUIHandle.Left:
                ResizeLeft(eventData);

                break;
            case ContentEditorGUIHandles.ContentEditorGUIHandle.Right:
                ResizeRight(eventData);
                break;
            case ContentEditorGUIHandles.ContentEditorGUIHandle.Center:
                DragMove(eventData);

                break;

            case ContentEditorGUIHandles.ContentEditorGUIHandle.None:
            default:
                return;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {

        isDown = true;
        SetDownState(flag);

        downPosition = eventData.position;
        downButton = eventData.button;
        downAnchor = Rect.anchoredPosition;
        downSize = Rect.sizeDelta;
        // A release later than this is never treated as a click.
        pointerDownCheck = Time.time + 0.5f;
    }



    public void OnPointerUp(PointerEventData eventData)
    {
        isDown = false;
        // Only a left-button release that is not a drag and comes inside the half-second window
        // counts as a click.
        if (eventData.button == PointerEventData.InputButton.Left && !eventData.dragging && pointerDownCheck > Time.time)
        {
            OnClick();
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        ContentEditor.Singleton.EnableTextLabel();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        ContentEditor.Singleton.DisableTextLabel();
    }
}
