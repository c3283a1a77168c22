/*
 * Holds ChannelItem children laid out along x, each spanning item.left to item.right, and answers
 * placement questions about them: whether a span or an item overlaps another, which items border a
 * point, and the free gap around it. Items is built in Start from the active children, grows
 * through Join and shrinks through Quit; every query reads it, so none may run before Start. Most
 * queries take an item to skip, so an item being moved does not count against itself.
 */
using TalbevikCor.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using New;
public class Channel : ContainerUGUI
{
    [SerializeField]
    RectTransform mainContainer;

    List<ChannelItem> Items;
    void Start()
    {
        Items = new List<ChannelItem>();
        // Without an assigned mainContainer, the channel's own RectTransform receives joined
        // items.
        if (!mainContainer)
        {
            mainContainer = this.transform as RectTransform;
        }
        CollectAlreadyExist();
    }

    private void CollectAlreadyExist()
    {
        // Already-listed and inactive children are dropped before each remaining one is told to
        // JoinChannel and then added.
        var _items = new List<ChannelItem>(GetComponentsInChildren<ChannelItem>());
        _items.RemoveAll((i) => {
            return Items.Contains(i);
        });
        _items.RemoveAll((i) => {
            return !i.gameObject.activeInHierarchy;
        });
        for (int i = 0; i < _items.Count; i++)
        {
            _items[i].JoinChannel(this);
        }
        Items.AddRange(_items);
    }

    /// <summary>
    /// Accepts only a ChannelItem whose AllowTest passes for this channel and which overlaps no
    /// other active item here; an item already listed is ignored.
    /// </summary>
    internal override void Join(ContentUGUI contentUGUI)
    {
        var item = contentUGUI as ChannelItem;
        if (item && item.AllowTest(this))
        {
            Items.Sort(new channelItemHierarchySorter());
            if (!AllowDrop(item)) return;
            if (!Items.Contains(item))
            {
                // QuitChannel runs before the item is added here and told its new channel.
                item.QuitChannel();
                Items.Add(item);
                item.JoinChannel(this);// 先修改该轨迹的值,再设置
                // SetParent without a second argument keeps the item's world position, and
                // HierarchyTopMost then moves this channel to the last sibling so it draws above
                // its siblings.
                item.transform.SetParent(mainContainer);
                HierarchyTopMost();
            }
        }
    }

    /// <summary>
    /// Returns the largest right edge strictly left of downx, skipping exp, or 0 when there is
    /// none; with items [0,10] and [20,30] and downx 25 the result is 10.
    /// </summary>
    internal float GetNearLeft(float downx, ChannelItem exp)
    {
        float target = 0;
        foreach (var item in Items)
        {
            if (item == exp) continue;
            if (downx > item.right)//如果当前位置的标记在ITEM的右侧
            {
                if (item.right > target)
                {
                    target = item.right;
                }
            }
        }
        return target;
    }

    /// <summary>
    /// Returns the smallest left edge strictly right of downx, skipping exp; 0 is both the start
    /// value and the no-item result, so the first candidate always replaces it. With lefts 20 and
    /// 40 and downx 5 the result is 20.
    /// </summary>
    internal float GetNearRight(float downx, ChannelItem exp)
    {
        float target = 0;
        foreach (var item in Items)
        {
            if (item == exp) continue;
            if (downx < item.left)
            {
                if (item.left < target || target == 0)
                {
                    target = item.left;
                }
            }
        }
        return target;
    }

    // 获取空白区域
    public bool GetFreeRange(float px, ChannelItem exception, out float left, out float right)
    {
        // Fails when px lies inside another item; otherwise left becomes the nearest right edge
        // below px, starting from 0, and right the nearest left edge above it, starting from
        // infinity. Items [0,10] and [30,40] with px 20 give 10 and 30.
        left = 0;
        right = float.PositiveInfinity;

        for (int i = 0; i < Items.Count; i++)
        {
            var item = Items[i];
            if (item != exception && item.InRectangle(px))
            {
                return false;
            }
        }

        foreach (var item in Items)
        {
            if (item == exception) continue;
            if (item.right < px && item.right > left)
            {
                left = item.right;
            }
            if (item.left > px && item.left < right)
            {
                right = item.left;
            }
        }
        return true;
    }


    /// <summary>
    /// Picks the item whose right edge is below originx and closest to it, or null; no item is
    /// skipped here.
    /// </summary>
    internal ChannelItem CrossFirstLeft(float originx)
    {
        ChannelItem chk = null;
        foreach (var item in Items)
        {
            if (item.right < originx)
            {
                if (!chk || chk.right < item.right)
                {
                    chk = item;
                }
            }
        }
        return chk;
    }

    /// <summary>
    /// Mirror of CrossFirstLeft: the item with the smallest left edge beyond originx.
    /// </summary>
    internal ChannelItem CrossFirstRight(float originx)
    {
        ChannelItem chk = null;
        foreach (var item in Items)
        {
            if (item.left > originx)
            {
                if (!chk || chk.left > item.left)
                {
                    chk = item;
                }
            }
        }
        return chk;
    }

    /// <summary>
    /// 获取相邻空白区域。
    /// </summary>
    public void GetFreeRange(float px, ChannelItem exception,out ChannelItem left,out ChannelItem right)
    {
        // When px hits another item, that item becomes one neighbour and the other is the nearest
        // item beyond it on the far side, the side chosen by where px lies relative to exception;
        // exception is dereferenced here, so it must be set, and if px lies within exception's own
        // span an error is logged and both stay null. Otherwise both neighbours are the nearest
        // items left and right of px.
        left = right = null;

        for (int i = 0; i < Items.Count; i++)
        {
            var item = Items[i];
            if (item != exception && item.InRectangle(px))
            {

                // Example: exception [50,60], A [10,20], B [30,40], px 15 hits A; since 15 < 50,
                // left is A and right is B, the nearest left edge past 20.
                if (px<exception.left)
                {
                    left = item;
                    foreach (var items in Items)
                    {
                        if (items == item) continue;
                        if (items == exception) continue;
                        if (items.left > left.right)
                        {
                            if (!right ||  right.left > items.left )
                            {
                                right = items;
                            }
                        }
                    }
                }
                else if(px>exception.right)
                {
                    right = item;
                    foreach (var items in Items)
                    {
                        if (items == item) continue;
                        if (items == exception) continue;
                        if (items.right < right.left)
                        {
                            if (!left || left.right < items.right )
                            {
                                left = items;
                            }
                        }
                    }
                }
                else
                {
                    Debug.LogError("??? ");
                }
                return ;
            }
        }
        
        //检测目标是否在剪辑内，如果在直接返回
        //  没有就左右相邻


        foreach (var item in Items)
        {
            if (item == exception) continue;

            if (item.left > px)
            {
                if (!right || right.left > item.left)
                {
                    right = item;
                }
            }
            if(item.right<px)
            {
                if (!left || left.right < item.right)
                {
                    left = item;
                }
            }
        }

    }
    /// <summary>
    /// Collects the span of items crossing a point; the bool conversion is true when nothing was
    /// collected (min still infinite), when max is 0, or when min exceeds max.
    /// </summary>
    public class ChannelItemRange
    {
        public float max = 0;
        public float min = float.PositiveInfinity;

        public static implicit operator bool(ChannelItemRange range)
        {
            return range != null && (range.min == float.PositiveInfinity || range.max == 0 || range.min > range.max);
        }
    }

    /// <summary>
    /// Among active items other than item whose InRectangle contains item.right, picks the one
    /// starting furthest left and returns whether one was found.
    /// </summary>
    internal bool CrossRight(ChannelItem item, out ChannelItem right)
    {
        right = null;
        foreach (var nearItem in Items)
        {
            if (!nearItem.gameObject.activeInHierarchy) continue;//忽略隐藏物体
            if (nearItem == item) continue;
            if (nearItem.InRectangle(item.right))
            {
                if (!right || right.left > nearItem.left)
                {
                    right = nearItem;
                }
            }
        }
        return right;
    }

    /// <summary>
    /// Widens the range to the lowest left and highest right edge of items containing item.right,
    /// counting inactive items too, and returns the range's bool conversion: no hits gives true,
    /// one hit [40,60] gives min 40, max 60 and false.
    /// </summary>
    internal bool CrossRight(ChannelItem item, out ChannelItemRange right)
    {
        right = new ChannelItemRange() { };
        foreach (var nearItem in Items)
        {
            if (nearItem == item) continue;
            if (nearItem.InRectangle(item.right))
            {
                if (nearItem.left < right.min)
                {
                    right.min = nearItem.left;
                }
                if (nearItem.right > right.max)
                {
                    right.max = nearItem.right;
                }
            }
        }
        return right;
    }


    /// <summary>
    /// Among active items containing item.left, picks the one ending furthest right.
    /// </summary>
    internal bool CrossLeft(ChannelItem item, out ChannelItem left)
    {
        left = null;
        foreach (var nearItem in Items)
        {
            if (!nearItem.gameObject.activeInHierarchy) continue;
            if (nearItem == item) continue;
            if (nearItem.InRectangle(item.left))
            {
                if (!left || left.right<nearItem.right )
                {
                    left = nearItem;
                }
            }
        }

        return left;
    }

    /// <summary>
    /// Edges are swapped first, so the span may be given in either order.
    /// </summary>
    internal bool AllowDrop(float left, float right, ChannelItem exp)
    {
        if (left > right)
        {
            float t =right;
            right = left;
            left = t;
        }
        foreach (var item in Items)
        {
            if (item == exp) continue;

            // Another item blocks the drop when either of its edges lies strictly inside the span
            // or its InRectangle test on the span's two edges passes; equal edges alone fail
            // inRange, so for [10,20] against [20,30] the outcome rests on InRectangle.
            if (inRange(left,right,new float[] { item.left, item.right }) ||
                (item.InRectangle(new[] {left , right }))
                ) {
                return false;
            }
        }
        return true;
    }

    bool inRange(float min ,float max ,params float[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            if (inRange(min,max,values[i]))
            {
                return true;
            }
        }
        return false;
    }
    bool inRange(float min,float max,float value)
    {
        return value > min && value < max;
    }
    /// <summary>
    /// Runs InRectangle both ways between item and every other active item; any hit refuses the
    /// drop.
    /// </summary>
    internal bool AllowDrop(ChannelItem item)
    {

        foreach (var item1 in Items)
        {
            if (!item1.gameObject.activeInHierarchy) continue;
            if (item1 == item) continue;

            if( (item.InRectangle(new [] {item1.left,item1.right})) ||
                (item1.InRectangle(new[] { item.left, item.right }))
                ) {
                return false;
            }
        }
        return true;
    }

    internal void Quit(ChannelItem channelItem)
    {
        if (Items.Contains(channelItem))
        {
            Items.Remove(channelItem);
        }
    }

    /// <summary>
    /// Empty overrides keep channels from the grey and white cross-fade the base class applies on
    /// hover.
    /// </summary>
    internal override void Enter()
    {
    }

    internal override void Exit()
    {
    }

    /// <summary>
    /// Null or destroyed items sort first; live items sort by anchoredPosition.x ascending.
    /// </summary>
    class channelItemHierarchySorter : IComparer<ChannelItem>
    {
        public int Compare(ChannelItem x, ChannelItem y)
        {

            if (x && !y)
            {
                return 1;
            }
            else if (!x && y)
            {
                return -1;
            }
            else if (!x && !y)
            {
                return 0;
            }
            else
            {
                var xps = x.Rect.anchoredPosition;
                return xps.x.CompareTo(y.Rect.anchoredPosition.x);
            }
        }
    }

}
