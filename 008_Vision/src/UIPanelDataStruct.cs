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
    /// Refresh 回收检查为 false 的项; 默认全部保留.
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
    /// 回收检查不通过的显示项, 返回仍显示的项.
    /// </summary>
    public List<T> Refresh()
    {
        var visible = new List<T>();
        foreach (var item in alreadyDisplay.ToArray())
        {
            if (checkInVisibleMethod(item))
            {
                visible.Add(item);
                continue;
            }
            item.Recycle();
            freeToUse.Push(item);
            alreadyDisplay.Remove(item);
        }
        return visible;
    }

    /// <summary>
    /// 新项复制自 prefab, 放在 prefab 的父节点下.
    /// </summary>
    protected virtual T instantiate()
    {
        return UnityEngine.Object.Instantiate(prefab, prefab.transform.parent);
    }
}
