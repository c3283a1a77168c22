/*
 * Lays out registered children as a vertically scrolling grid of fixed-size cells and drives a
 * Scrollbar to scroll it. Registration, enabling and scroll changes only set a dirty flag, so
 * Update rebuilds the layout at most once per frame. Each rebuild sorts children by SortIndex,
 * drops invisible ones, works out columns and rows, and sizes the scroll range. It then places
 * each cell shifted by OffsetY and hides cells far from the viewport. While the pointer is over
 * the grid, the mouse wheel either sets the scrollbar at once or eases it toward a target.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GridLayoutCustom : UIBehaviour, IPointerEnterHandler,IPointerExitHandler
{
    [SerializeField]
    Vector2 childSize = Vector2.one*100;
    [SerializeField]
    Vector2 Spacing = Vector2.zero;
    [SerializeField]
    RectOffset m_padding;
    [SerializeField]
    float OffsetY;

    [System.NonSerialized]
    RectTransform m_Rect;

    /// <summary>
    /// Holds every registered cell, including invisible ones; each pass re-sorts it in place.
    /// </summary>
    List<GridLayoutChildCustom> children = new List<GridLayoutChildCustom>();
    /// <summary>
    /// Register adds every property flag for each child, because casting -1 sets all the bits;
    /// OnDestroy clears the tracker.
    /// </summary>
    protected DrivenRectTransformTracker m_Tracker;
    [SerializeField]
    Scrollbar scroller;
    [SerializeField]
    float MouseSensitive = 125;

    /// <summary>
    /// How many pixels the content extends past the viewport; 0 when everything fits, which also
    /// turns off wheel scrolling.
    /// </summary>
    float ScrollableArea;
    bool mouseScrollable;
    /// <summary>
    /// Target scrollbar value between 0 and 1 that Update eases toward while runClamp is set.
    /// </summary>
    float scrollPrefer;
    [SerializeField]
    bool RunMouseClamp = true;
    [SerializeField]
    bool runClamp;
    bool ignore_scrollEvent;

    bool m_isDirty;

    [SerializeField]
    [Tooltip("展示高度")]
    float _visible_panelHeight;

    public RectTransform rectTransform
    {
        get
        {
            if (m_Rect == null)
            {
                m_Rect = GetComponent<RectTransform>();
            }
            return m_Rect;
        }
    }

    internal bool Contains(GridLayoutChildCustom child)
    {
		return children.Contains(child);
    }

    protected override void Start()
    {
        // OnEnable runs before Start and shows the scrollbar; this hides it again until a layout
        // pass finds space to scroll.
        scroller.gameObject.SetActive(false);
        scroller.onValueChanged.AddListener(panelWasScrolled);
    }

    private void Update()
    {
        if (mouseScrollable)
        {
            // The wheel value is negated, so scrolling down raises the scrollbar value, which
            // panelWasScrolled turns into a more negative OffsetY.
            float input = -UserInputUtility.GetMouseWheel();
            if (ScrollableArea>0 && input != 0)
            {
                // Converts wheel input to a fraction of the bar. For example, input 0.1,
                // sensitivity 125 and area 500 give 0.1*125*5/500 = 0.125.
                float delta = input * MouseSensitive * 5 / ScrollableArea;
                float val = scroller.value + delta;
                if (val < 0)
                {
                    val = 0;
                }
                if (val > 1)
                {
                    val = 1;
                }
                //true 计算后 Lerp过去
                if (RunMouseClamp)
                {
                    // When RunMouseClamp is set, the clamped value becomes a target that is eased
                    // toward below, instead of being applied at once.
                    scrollPrefer = val;
                    runClamp = true;
                }
                else
                {
                    scroller.value = val;
                }
                if (ScrollableArea > 0 && !scroller.gameObject.activeInHierarchy)
                {
                    scroller.gameObject.SetActive(true);
                }
            }
        }

        if (runClamp)
        {
            // Each frame closes 17.5% of the remaining gap and snaps once the gap is under one
            // pixel. On a 500 px area, a gap of 0.01 (5 px) keeps easing, while 0.001 (0.5 px)
            // snaps.
            scroller.value = Mathf.Lerp(scroller.value, scrollPrefer, 0.175f);
            float threshold = Mathf.Abs((scrollPrefer - scroller.value) * ScrollableArea);
            if (threshold < 1.0f)
            {
                scroller.value = scrollPrefer;
                runClamp = false;
            }
        }

        if (m_isDirty)
        {
            // Rebuilding here means any number of dirty marks in one frame cost one layout pass.
            updateVirtualView();
        }
    }

    [Range(0.1f, 1)]
    [Tooltip("额外可以滚动的范围")]
    public float extraScrollSpace = 0.5f;
    [HideInInspector]
    public UnityFloatEvent onScrollValueChanged = new UnityFloatEvent();

    /// <summary>
    /// Maps the bar value to a pixel offset. Value 0.5 on a 400 px area gives OffsetY -200. A
    /// rebuild is only scheduled if the offset changed, but listeners are always notified.
    /// </summary>
    private void panelWasScrolled(float arg0)
    {
        if (ignore_scrollEvent) return;
        if (!scroller.gameObject.activeInHierarchy) return;
        float rangePos = scroller.value;
        rangePos *= -ScrollableArea;
        if (Mathf.Abs(OffsetY - rangePos) > 0)
        {
            OffsetY = rangePos;
            SetDirtyProtected();
        }

        onScrollValueChanged?.Invoke(scroller.value);
    }

    protected override void OnEnable()
    {
        SetDirtyProtected();
        scroller.gameObject.SetActive(true);
    }

    protected override void OnDisable()
    {
        scroller.gameObject.SetActive(false);
    }

    public void Register(GridLayoutChildCustom child)
    {
        if (!children.Contains(child))
        {
            children.Add(child);
            // Driving the child rects marks them as controlled by this layout in the inspector.
            m_Tracker.Add(this, child.Rect, (DrivenTransformProperties)(-1));
            SetDirtyProtected();
        }
    }

    internal void UnRegister(GridLayoutChildCustom child)
    {
        if (children.Contains(child))
        {
            children.Remove(child);
            SetDirtyProtected();
        }
    }

    protected override void OnDestroy()
    {
        m_Tracker.Clear();
    }

    protected void SetDirtyProtected()
    {
        m_isDirty = true;
    }

    private void updateVirtualView()
    {
        // The flag is cleared first, so a dirty mark raised during this pass (through
        // updataPanelMaxHeight and panelWasScrolled) schedules another pass instead of being lost.
        m_isDirty = false;
        // Spacing is added once because the last column has no trailing gap. Width 430, padding
        // 10+10, spacing 10 and cell 100 give 420/110 = 3.8, so 3 columns.
        var containerWidth = rectTransform.rect.width + Spacing.x - m_padding.left - m_padding.right;
        var CellWidth = childSize.x + Spacing.x;
        var CellHeight = childSize.y + Spacing.y;
        int PerRow = Mathf.FloorToInt(containerWidth / (childSize.x + Spacing.x));
        if (PerRow < 1)
        {
            // A container narrower than one cell still gets a single column.
            PerRow = 1;
        }

        children.Sort(sortChildrenByHierarchyIndex);
        // The copy lets invisible children be filtered out without removing them from the
        // registered list.
        List<GridLayoutChildCustom> sorted = new List<GridLayoutChildCustom>(children);
        sorted.RemoveAll(item => !item.visible);
        int childCount = sorted.Count;
        // Rounds the row count up: 7 children at 3 per row give 2 + 1 = 3 rows.
        int lineCount = childCount / PerRow + (childCount % PerRow == 0 ? 0 : 1);
        // Three rows of 110 px in a 300 px viewport with extra space 0.5 give 330 + 150 = 480, so
        // the scroll range is 180.
        var panelHeight = lineCount * CellHeight + rectTransform.rect.height * extraScrollSpace;
        var panelscrollRng = panelHeight - rectTransform.rect.height;

        updataPanelMaxHeight(panelHeight, panelscrollRng);

        // OffsetY is zero or negative while scrolled, so subtracting it moves the rows upward.
        Vector2 baseOffset = new Vector2(m_padding.left, -m_padding.top - OffsetY);

        for (int y = 0; y < lineCount; y++)
        {
            for (int x = 0; x < PerRow; x++)
            {
                var childindex = x + y * PerRow;
                if (childindex >= childCount) break;
                var child = sorted[childindex];

                child.ResetAnchor();
                child.SetSize(childSize);
                var v = new Vector2(x * CellWidth, -y * CellHeight);
                v += baseOffset;
                child.SetPreferPosition(v);
                // Cells more than about one row above the top edge or below the bottom edge are
                // hidden, but every cell is still positioned.
                bool visible = v.y < CellHeight && v.y > -rectTransform.rect.height - CellHeight;
                child.SetVisible(visible);
            }
        }
    }

    internal void SetDirty()
    {
        m_isDirty = true;
    }

    

    /// <summary>
    /// Repeats the sizing half of updateVirtualView without placing children or clearing the dirty
    /// flag.
    /// </summary>
    internal void UpdatePanelHeight()
    {
        var containerWidth = rectTransform.rect.width + Spacing.x - m_padding.left - m_padding.right;
        var CellWidth = childSize.x + Spacing.x;
        var CellHeight = childSize.y + Spacing.y;
        int PerRow = Mathf.FloorToInt(containerWidth / (childSize.x + Spacing.x));
        if (PerRow < 1)
        {
            PerRow = 1;
        }

        children.Sort(sortChildrenByHierarchyIndex);
        List<GridLayoutChildCustom> sorted = new List<GridLayoutChildCustom>(children);
        sorted.RemoveAll(item => !item.visible);
        int childCount = sorted.Count;
        int lineCount = childCount / PerRow + (childCount % PerRow == 0 ? 0 : 1);
        var panelHeight = lineCount * CellHeight + rectTransform.rect.height * extraScrollSpace;
        var panelscrollRng = panelHeight - rectTransform.rect.height;

        updataPanelMaxHeight(panelHeight, panelscrollRng);
    }

    internal float GetOffsetPrefer()
    {
        // Target offset in pixels; SetOffsetPrefer reverses it, so -200 on a 400 px area becomes
        // 0.5.
        return  -ScrollableArea * scrollPrefer;
    }

    internal void SetOffsetPrefer(float value)
    {
        if (ScrollableArea != 0)
        {
            // Setting the scrollbar value raises onValueChanged, which moves OffsetY right away.
            // runClamp then just snaps onto the equal target. With no scroll area, only the easing
            // is restarted.
            scrollPrefer = scroller.value = value / (-ScrollableArea);
        }
        runClamp = true;
    }

    internal void ForceUpdateImmediately()
    {
        SetDirtyProtected();
    }

    public float toLowerDistance()
    {
        if (scroller.gameObject.activeInHierarchy)
        {
            // Pixels still left to scroll down: area 180 at OffsetY -60 leaves 120.
            return OffsetY + ScrollableArea;
        }
        else
        {
            return 0;
        }
    }

    void updataPanelMaxHeight(float panelHeight, float scrollable)
    {
        _visible_panelHeight = panelHeight;
        if (scrollable < 0)
        {
            scrollable = 0;
        }
        if(scrollable>0){
            ScrollableArea = scrollable;
            // Handle size is the viewport-to-content ratio (300/480 = 0.625), kept at least 0.1 so
            // the handle stays grabbable.
            float size = rectTransform.rect.height / panelHeight;
            if (size < 0.1f)
            {
                size = 0.1f;
            }
            scroller.size = size;

            if (!scroller.gameObject.activeInHierarchy)
            {
                scroller.gameObject.SetActive(true);
            }
            // Works out OffsetY again from the current bar value against the new area; the
            // argument is ignored.
            panelWasScrolled(0);
        }
        else
        {
            ScrollableArea = 0;
            // When the content fits, the offset returns to the top and a new pass is scheduled
            // only if it moved.
            if (OffsetY != 0)
            {
                OffsetY = 0;
                SetDirtyProtected();
            }
            scroller.gameObject.SetActive(false);
        }
    }

    int sortChildrenByHierarchyIndex(GridLayoutChildCustom x, GridLayoutChildCustom y)
    {
        return x.SortIndex.CompareTo(y.SortIndex);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        mouseScrollable = false;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Wheel scrolling is taken only while the pointer is over the grid.
        mouseScrollable = true;
    }
}
