using System;
using System.Collections.Generic;
using System.Linq;

namespace Common
{
    public static partial class ArrayHelper
    {
        /// <summary>
        /// 返回满足条件的元素组成的新数组, 原数组不变.
        /// </summary>
        public static T[] GetArrayWhere<T>(T[] array, Func<T, bool> condition)
        {
            return FindAll(array, condition);
        }

        /// <summary>
        /// 删除字典中满足条件的所有项, 返回删除的个数.
        /// </summary>
        public static int RemoveWhere<K, V>(Dictionary<K, V> dic, Predicate<KeyValuePair<K, V>> match)
        {
            var keys = dic.Where(kvp => match(kvp)).Select(kvp => kvp.Key).ToList();
            foreach (var key in keys)
                dic.Remove(key);
            return keys.Count;
        }
    }
}
