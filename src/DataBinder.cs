using UnityEngine;

/// <summary>
/// 虚拟列表里显示一条数据的界面项; IINFSParent 用 POP/PUSH 回收复用.
/// </summary>
public abstract class DataBinder<T> : MonoBehaviour
{
}
