/*
 * Declares asynchronous counterparts that return pollable results; FindAll returns its matches
 * through an out array next to an untyped result.
 */
using System;

namespace TalbevikCor.FIO
{
    /// <summary>
    /// 异步管理一类内容; 每个操作返回可轮询的结果.
    /// </summary>
    public interface fioManagerAsync<T>
    {
        fioAsyncResult<T> AsyncAdd(T obj);

        fioAsyncResult<T> AsyncRemove(T obj);

        fioAsyncResult<T> AsyncUpdate(T obj);

        fioAsyncResult<T> AsyncFind(Predicate<T> match);

        fioAsyncResult FindAll(Predicate<T> match, out T[] result);
    }
}
