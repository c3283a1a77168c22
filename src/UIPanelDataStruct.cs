using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 界面列表项的对象池: 显示中的项在 alreadyDisplay, 回收的项在 freeToUse 等待再用, 一项只在其中一处.
/// GetT 不调用 Prepare, 由调用者调用.
/// </summary>
[Serializable]
public class UIPanelDataStruct<T> where T : Component, IRecyclable
{
    public T prefab;

    public Stack<T> freeToUse = new Stack<T>();

    public List<T> alreadyDisplay = new List<T>();

    /// <summary>
    /// 子类给出的回收检查: 为 false 的项可以回收; 默认全部保留.
    /// </summary>
    protected virtual Func<T, bool> checkInVisibleMethod => item => true;

    /// <summary>
    /// 取一个回收的项, 没有则新建.
    /// </summary>
    public T GetT()
    {
        if (freeToUse == null) freeToUse = new Stack<T>();
        return freeToUse.Count > 0 ? freeToUse.Pop() : instantiate();
    }

    /// <summary>
    /// 回收所有显示中的项.
    /// </summary>
    public void ClearAlreadyDisplay()
    {
        for (int i = 0; i < alreadyDisplay.Count; i++)
        {
            alreadyDisplay[i].Recycle();
            freeToUse.Push(alreadyDisplay[i]);
        }
        alreadyDisplay.Clear();
    }

    /// <summary>
    /// 新项复制自 prefab, 放在 prefab 的父节点下.
    /// </summary>
    protected virtual T instantiate()
    {
        return UnityEngine.Object.Instantiate(prefab, prefab.transform.parent);
    }
}
