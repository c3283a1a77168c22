/*
 * Base for items in the draggable infinity list. It holds the data and index the list gives it,
 * and each frame it records whether the left button went down while the pointer was over it, until
 * the button is released.
 */
using TalbevikCor.Unity.Common;
using UnityEngine;

public abstract class InfinityScrollDragableItem<T> : UserDragMoveObject
{
    public T Data { get; set; }

    public int DataIndex { get; set; }

    public bool DownInVisibleArea { get; protected set; }

    internal virtual void SetData(int key, T value)
    {
        this.DataIndex = key;
        this.Data = value;
    }

    protected override void Update()
    {
        base.Update();
        CheckMouseDownArea();
    }

    protected void CheckMouseDownArea()
    {
        // Release is checked after press, so a press and a release in the same frame leave the
        // flag false.
        if (UserInputUtility.GetDown(0) && this.MouseOn)
            DownInVisibleArea = true;
        if (UserInputUtility.GetUp(0))
            DownInVisibleArea = false;
    }

    internal virtual void SetIndex(int key)
    {
        // Changes only the index and keeps the data, for an item whose data moved to another slot.
        this.DataIndex = key;
    }
}
