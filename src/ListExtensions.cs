/*
 * Gives List<T> a RemoteWhere-style RemoveWhere, named like HashSet's, that delegates to
 * List.RemoveAll.
 */
using System;
using System.Collections.Generic;

public static class ListExtensions
{
    /// <summary>
    /// 删除列表中满足条件的所有元素, 返回删除的个数.
    /// </summary>
    public static int RemoveWhere<T>(this List<T> list, Predicate<T> match)
    {
        return list.RemoveAll(match);
    }
}
