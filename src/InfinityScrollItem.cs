/*
 * Base for pooled list items: holds the data and index that the list assigns, and subclasses apply
 * them in SetData.
 */
using UnityEngine.EventSystems;

public abstract class InfinityScrollItem<T> : UIBehaviour
{
    public T Data { get; set; }

    public int DataIndex
    {
        get; set;
    }

    internal abstract void SetData(int key, T value);
}
