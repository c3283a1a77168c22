/*
 * Virtualised grid list: only data whose computed cell falls inside the screen area minus
 * ScreenBlank gets an active item. Redisplay matches active items to visible data by value. It
 * pools unneeded items on the Nouseyet stack and fills new cells from that pool, or from
 * CreateItemPreview when the pool is empty. Cell positions come from the index through a 1-based
 * row and column grid with a top-left origin, shifted by ConstOffset and DynamicOffset.
 * MouseScroll eases DynamicOffset toward a destination set by the scrollbar value and the scroll
 * range. The scroll range comes from bottomY, which is recorded at each Redisplay.
 */
using TalbevikCor.Unity.Common;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract class InfinityScrollDragableListBase<T> : UIBehaviour
{
    private RectTransform _rectdat;
    public RectTransform Rect
    {
        get
        {
            // Cached on first access.
            if (!_rectdat)
                return _rectdat = this.transform as RectTransform;
            else return _rectdat;
        }
    }

    InfinityScrollDragableItem<T> prefab;

    protected List<InfinityScrollDragableItem<T>> alreadyDisplay = new List<InfinityScrollDragableItem<T>>();
    /// <summary>
    /// Deactivated items waiting to be reused.
    /// </summary>
    protected Stack<InfinityScrollDragableItem<T>> Nouseyet = new Stack<InfinityScrollDragableItem<T>>();

    /// <summary>
    /// 子物体大小
    /// </summary>
    public Vector2 childSize;
    public Vector2 Spacing;
    public Vector2 ConstOffset;
    public Vector2 DynamicOffset;

    [Header("如果同时锁定Row和Column,生效的只有Row")]
    public bool LockRow;
    public int Row;
    [SerializeField] protected Scrollbar viewScrollbarY;

    [Tooltip("屏幕空白区域大小yw ,xz")]
    [SerializeField] private RectOffset ScreenBlank;

    public float DisplayWidth => Screen.width - ScreenBlank.left - ScreenBlank.right;
    public float DisplayHeight => Screen.height - ScreenBlank.top - ScreenBlank.bottom;

    private float bottomY;
    /// <summary>
    /// Extends the last slot's position by one cell height plus spacing.
    /// </summary>
    private float BottomY => bottomY + childSize.y + Spacing.y;
    /// <summary>
    /// Never negative. With childSize.y 100, zero offsets, BottomY -1000 and DisplayHeight 800, it
    /// gives 100 + 1000 - 800 = 300.
    /// </summary>
    private float scrollable => Mathf.Clamp(childSize.y + ConstOffset.y + VerticalScrollFixed - BottomY - DisplayHeight, 0, Single.PositiveInfinity);

    protected virtual float VerticalScrollFixed { get; }
    protected Vector2 destination = Vector2.zero;
    private CanvasGroup alphaGroup;

    protected virtual float MouseSensetive { get; }
    public virtual bool MouseOn { get; }

    public abstract InfinityScrollDragableItem<T> CreateItemPreview();
    public abstract T[] GetData(); //需要对内容排序

    public void Redisplay()
    {
        Dictionary<int, T> needDisplay = new Dictionary<int, T>();
        var DataArray = GetData();
        // Null data leaves every active item as it is.
        if (DataArray == null)
            return;

        // Position of the slot just after the last item, with the current scroll removed so it
        // does not change with DynamicOffset.
        bottomY = GetIndexLocation(DataArray.Length).y - DynamicOffset.y;

        for (int i = 0; i < DataArray.Length; i++)
        {
            if (InDisplayArea(i))
            {
                needDisplay.Add(i, DataArray[i]);
            }
        }

        List<InfinityScrollDragableItem<T>> removeList = new List<InfinityScrollDragableItem<T>>();
        foreach (var item in alreadyDisplay)
        {
            // An item whose data is still visible takes the key of a matching pair, which keeps it
            // across reorders.
            if (needDisplay.ContainsValue(item.Data))
            {
                if (Common.ArrayHelper.TryGetPair(needDisplay, (skvp) => { return skvp.Value.Equals(item.Data); }, out var findR))
                {
                    item.SetIndex(findR.Key);
                }
            }
            else
            {
                removeList.Add(item);
            }
        }

        foreach (var item in alreadyDisplay)
        {
            // An item is also dropped when its index, possibly just updated, is off-screen.
            if (!InDisplayArea(item.DataIndex))
                if (!removeList.Contains(item))
                    removeList.Add(item);

            try
            {
                // Data already held by an active item is removed from needDisplay so that it is
                // not given a second item.
                if (Common.ArrayHelper.TryGetPair(needDisplay, (kvp) => { return item.Data.Equals(kvp.Value); }, out var ifra))
                {
                    needDisplay.Remove(ifra.Key);
                }
            }
            catch (NullReferenceException e)
            {
                // A null item.Data ends Redisplay here, before any pooling or creation.
                Debug.LogWarning(string.Format("Dict {0},Item:{1},Data:{2},P:{3}", needDisplay != null, item != null, item.Data != null, false));
                Debug.LogError(e);
                return;
            }

        }

        foreach (var item in removeList)
        {
            alreadyDisplay.Remove(item);
            item.gameObject.SetActive(false);
            Nouseyet.Push(item);
        }

        // Whatever is left in needDisplay is visible data that has no item yet.
        foreach (var pair in needDisplay)
        {
            InfinityScrollDragableItem<T> prefabtmp = null;
            if (Nouseyet.Count > 0)
            {
                prefabtmp = Nouseyet.Pop();
            }
            else
            {
                prefabtmp = this.CreateItemPreview();
            }

            prefabtmp.gameObject.SetActive(true);
            prefabtmp.SetData(pair.Key, pair.Value);
            alreadyDisplay.Add(prefabtmp);
        }
    }

    protected virtual bool IsSpecialCollect(T obj)
    {
        return false;
    }

    protected virtual void MouseScroll(bool setdyncmicoffset = true)
    {
        if (viewScrollbarY == null)
            return;

        // Visible share of the content: 800 / 1000 gives 0.8, kept within 0.05 to 1.
        viewScrollbarY.size = Mathf.Clamp(DisplayHeight / Mathf.Abs(BottomY), 0.05f, 1);

        if (!alphaGroup)
            alphaGroup = GetComponent<CanvasGroup>();
        if (alphaGroup)
            alphaGroup.alpha = viewScrollbarY.size > 0.96f ? 0 : 1;

        if (setdyncmicoffset)
            DynamicOffset = Vector2.Lerp(DynamicOffset, destination, MouseSensetive / 6 * Time.deltaTime);

        if (MouseOn)
            viewScrollbarY.value = Mathf.Clamp01(viewScrollbarY.value - UserInputUtility.GetMouseWheel() * Time.deltaTime * MouseSensetive);

        // A value of 0.5 with a scrollable of 300 sets the destination to (0,150).
        destination = Vector2.up * viewScrollbarY.value * scrollable;
    }

    public Vector2 GetIndexLocation(int index)
    {
        var colrow = GetColRow(index);
        return new Vector2(
            RowPisition(colrow.x),
            ColumnPosition(colrow.y));
    }

    public Vector2Int GetColRow(int index)
    {
        int col = 0;
        if (!LockRow)
        {
            // With DisplayWidth 1000, Spacing.x 20 and childSize.x 180, this gives 980 / 200 = 4.
            // Row must be at least 1 for the modulo below.
            Row = (int)((DisplayWidth - Spacing.x) / (childSize.x + Spacing.x));  //row = (宽度 - 填充增益) / (子物体大小.x + 填充增益)
        }
        // Both are 1-based: index 5 with Row 4 gives row 2 and col 2.
        int row = index % Row + 1;
        col = index / Row + 1;

        return new Vector2Int(row, col);
    }

    /// <summary>
    /// 索引是否在显示区域内
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public bool InDisplayArea(int index)
    {
        return InDisplayArea(GetIndexLocation(index));
    }

    public virtual bool InDisplayArea(Vector2 location)
    {
        // A cell counts as visible only when its center lies half a cell inside each horizontal
        // edge, and no more than half a cell beyond either vertical edge.
        var aa = location.x >= (0.5f * childSize.x);
        var ab = location.x < (DisplayWidth - 0.5f * childSize.x);
        var ya = location.y < (0.5f * childSize.y);
        var yb = location.y > -(DisplayHeight + 0.5f * childSize.y);
        return aa && ab && ya && yb;
    }

    //以左上角为原点的坐标系
    private float RowPisition(int row)
    {
        // Row 1 gives a center at Spacing.x + childSize.x / 2: 20 + 90 = 110.
        return row * (Spacing.x + childSize.x) - 0.5f * childSize.x + ConstOffset.x + DynamicOffset.x;
    }

    private float ColumnPosition(int col)
    {
        // Col 1 gives a center at -(Spacing.y + childSize.y / 2): -70 for 20 and 100.
        return -col * (Spacing.y + childSize.y) + 0.5f * childSize.y + ConstOffset.y + DynamicOffset.y;
    }
}
