/*
 * Declares synchronous add, remove and update, plus predicate lookups that return the first match
 * or all matches.
 */
using System;

namespace TalbevikCor.FIO
{
    /// <summary>
    /// 同步管理一类内容: 增删改查.
    /// </summary>
    public interface fioManager<T>
    {
        void Add(T obj);

        void Remove(T obj);

        void Update(T obj);

        T Find(Predicate<T> match);

        T[] FindAll(Predicate<T> match);
    }
}
