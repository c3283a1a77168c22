using UnityEngine;

/// <summary>
/// 虚拟列表里显示一条数据的界面项; IINFSParent 用 POP/PUSH 回收复用, Bind 换上新的数据.
/// </summary>
public abstract class DataBinder<T> : MonoBehaviour
{
    public int DataIndex { get; private set; } = -1;

    public T Data { get; private set; }

    public void Bind(int dataIndex, T data)
    {
        DataIndex = dataIndex;
        Data = data;
        OnBind();
    }

    /// <summary>
    /// 数据换了之后刷新界面.
    /// </summary>
    protected abstract void OnBind();
}
