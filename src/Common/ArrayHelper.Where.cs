/*
 * Adds GetArrayWhere to ArrayHelper, forwarding the array and condition unchanged to FindAll.
 */
using System;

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
    }
}
