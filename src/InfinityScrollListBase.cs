/*
 * Virtualised grid list that keeps active items only for data whose computed cell lies inside the
 * screen area minus ScreenBlank. Redisplay keeps an item only when its index is still visible and
 * still holds equal data. It pools the rest on the Nouseyet stack and fills the remaining visible
 * indices from the pool, or from CreateItemPreview when the pool is empty. Positions are derived
 * from the index through a 1-based row and column grid with a top-left origin, plus ConstOffset
 * and DynamicOffset.
 */
using System;
using System.Collections.Generic;
using Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 可以用于Scorll,也可以用于panel之类
/// 注意 ： 所有的横纵坐标是抽象的，不要使用方位词来指定它们的意义RRRRRRRRRRRR
/// </summary>
public abstract class InfinityScrollListBase<T> : UIBehaviour
{
    private RectTransform _rectdat;
    public RectTransform Rect
    {
        get
        {
            if (!_rectdat)
                return _rectdat = this.transform as RectTransform;
            else return _rectdat;
        }
    }

    InfinityScrollItem<T> prefab;

    protected List<InfinityScrollItem<T>> alreadyDisplay = new List<InfinityScrollItem<T>>();
    protected Stack<InfinityScrollItem<T>> Nouseyet = new Stack<InfinityScrollItem<T>>();

    /// <summary>
    /// 子物体大小
    /// </summary>
    public Vector2 childSize;
    public Vector2 Spacing ;
    public Vector2 ConstOffset ;
    public Vector2 DynamicOffset;

    [Header("如果同时锁定Row和Column,生效的只有Row")]
    public bool LockRow ;
    public int Row  ;
    [SerializeField] private Scrollbar viewScrollbarY;
    [SerializeField] private Scrollbar viewScrollBarDisplayY;

    [Tooltip("屏幕空白区域大小yw ,xz")]    
    [SerializeField] private Vector4 ScreenBlank ;

    /// <summary>
    /// ScreenBlank.x and .z trim the width; .y and .w trim the height.
    /// </summary>
    public float DisplayWidth => Screen.width - ScreenBlank.x - ScreenBlank.z;
    public float DisplayHeight => Screen.height - ScreenBlank.y - ScreenBlank.w;

    public abstract InfinityScrollItem<T> CreateItemPreview();
    public abstract T[] GetData(); //需要对内容排序

    public void Redisplay()
    {
        //创建显示队列
        var needDisplay = new Dictionary<int, T>();
        var DataArray = GetData();

        // GetData must not return null, since Length is read without a check.
        for (int i = 0; i < DataArray.Length; i++)
        {
            if (InDisplayArea(i))
            {
                needDisplay.Add(i, DataArray[i]);
            }
        }




        //将已经显示队列中不需要的排除
        List<InfinityScrollItem<T>> removeList = new List<InfinityScrollItem<T>>();
        foreach (var item in alreadyDisplay)
        {
            // An item is kept only when its stored index is still visible and still holds the same data.
            T data;
            // When the data shifts by one index, every active item fails this test, so all of them
            // are pooled and then refilled through SetData below.
            if (needDisplay.TryGetValue(item.DataIndex, out data) && EqualityComparer<T>.Default.Equals(data, item.Data))
                needDisplay.Remove(item.DataIndex);
            else
                removeList.Add(item);
        }

        //隐藏它们然后放进待用堆栈
        foreach (var item in removeList)
        {
            alreadyDisplay.Remove(item);
            item.gameObject.SetActive(false);
            Nouseyet.Push(item);
        }



        //对最终剩下的需要生成的数据添加进已显示队列中，当然需要从待用堆栈中取或者新创建
        foreach (var pair in needDisplay)
        {
            InfinityScrollItem<T> prefabtmp = null;
            if (Nouseyet.Count > 0)
            {
                // The stack hands back the most recently hidden item first.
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


    #region 计算
    public Vector2 GetIndexLocation(int index)
    {
        var colrow = GetColRow(index);
        return new Vector2(
            RowPisition(colrow.x),
            ColumnPosition(colrow.y)) ;
    }

    public Vector2Int GetColRow(int index)
    {
        int col = 0;
        if (!LockRow)
        {
            // With DisplayWidth 1000, Spacing.x 20 and childSize.x 180, Row is 4. It must be at
            // least 1 for the modulo below.
            Row = (int)(( DisplayWidth- Spacing.x)  / (childSize.x + Spacing.x));  //row = (宽度 - 填充增益) / (子物体大小.x + 填充增益)
        }
        // Index 5 with Row 4 gives row 2 and col 2.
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
        return InDisplayArea( GetIndexLocation(index) );
    }

    public bool InDisplayArea(Vector2 location)
    {
        // The center must be half a cell inside each side, and within half a cell of the top and
        // bottom edges.
        bool x = ( location.x >=  0.5f * childSize.x) && (location.x < DisplayWidth - 0.5f * childSize.x);
        bool y = ( location.y <  0.5f * childSize.y) &&  (location.y > -DisplayHeight - 0.5f * childSize.y);
        return x && y;
    }

    //以左上角为原点的坐标系
    private float RowPisition(int row)
    {
        // Row 1 centers at Spacing.x + childSize.x / 2.
        return row * (Spacing.x + childSize.x) - 0.5f * childSize.x + ConstOffset.x + DynamicOffset.x;
    }

    private float ColumnPosition(int col)
    {
        // Col 1 centers at -(Spacing.y + childSize.y / 2).
        return -col * (Spacing.y+ childSize.y) + 0.5f * childSize.y + ConstOffset.y + DynamicOffset.y;
    }

    #endregion
}
