/*
 * Provides hand-written loops over arrays and dictionaries as extension methods: searching by
 * predicate or equality, picking the element with the largest or smallest key, bubble-sorting in
 * place, mapping into a new array, and shifting elements to move or insert an item. The
 * rearranging methods (MoveItemIndex, InsertInto, OrderBy, OrderDescding) write into the array
 * they are given, so a caller that needs the old order must pass a copy. The methods share no
 * state and do not call each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Common
{
    /// <summary>
    /// 解决了Unity项目难以引用linq,contains类的问题。
    /// </summary>
    public static partial class ArrayHelper
    {
        /// <summary>
        /// the array argument have to be copy that created by
        /// source.ToArray() or source1 = source2.Select(...).ToArray()
        /// </summary>
        public static void MoveItemIndex<T>(this T[] Array, int Startindex, int step)
        {
            // A zero step leaves the array untouched and avoids the division by zero below.
            if (step == 0)
            {
                return;
            }
            // The moved item is saved first because the shifting loop overwrites its slot.
            var temp = Array[Startindex];
            // direct is +1 for a forward move and -1 for a backward one, and it is the step size
            // of the walk.
            var direct = step / Math.Abs(step);
            while (step != 0)
            {
                // The left index is read before the increment on the right, so each pass copies
                // the next slot into the current one. Example: [a,b,c,d], Startindex 1, step 2
                // gives [a,c,d,b]. Walking past either end throws IndexOutOfRangeException.
                Array[Startindex] = Array[Startindex += direct];
                step -= direct;
            }
            // Startindex now equals the original index plus step, so the saved item lands there.
            Array[Startindex] = temp;
        }


        /// <summary>
        /// 插入新对象并移动往后移动一下索引
        /// </summary>
        /// <param name="moveLeft">索引位置之前的对象左移一位</param>
        public static void InsertInto<T>(this T[] array, int index, T go, bool moveLeft = false)
        {
            // Shifting left drops array[0] and frees slot index. Example: [a,b,c,d], index 2, x
            // gives [b,c,x,d].
            if (moveLeft)
            {
                for (int i = 0; i < index; i++)
                {
                    array[i] = array[i + 1];
                }
            }
            else
            {
                // Shifting right drops the last element and frees slot index. Example: [a,b,c,d],
                // index 2, x gives [a,b,x,c].
                for (int i = array.Length - 1; i > index; i--)
                {
                    array[i] = array[i - 1];
                }
            }

            array[index] = go;
        }

        /// <summary>
        /// 确定某对象匹配下，数组是否包含指定的对象
        /// </summary>
        public static bool Exist<T>(this T[] array, Func<T, bool> match)
        {
            for (int i = 0; i < array.Length; i++)
            {
                if (match.Invoke(array[i]))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 数组中是否存在该对象
        /// </summary>
        public static bool TryFind<T>(this T[] array, out T item, Func<T, bool> match)
        {
            // item stays default(T) when nothing matches, so the bool result is the only reliable
            // signal.
            item = default(T);
            for (int i = 0; i < array.Length; i++)
            {
                if (match.Invoke(array[i]))
                {
                    item = array[i];
                    return true;
                }
            }

            return false;
        }


        public static int IndexOf<T>(this T[] array, T go)
        {
            for (int i = 0; i < array.Length; i++)
            {
                // The static object.Equals accepts nulls on either side and uses the element's own
                // Equals override.
                if (Equals(array[i], go))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// 寻找对应的键值对
        /// </summary>
        public static KeyValuePair<K, V> GetPair<K, V>(this Dictionary<K, V> dic, Predicate<KeyValuePair<K, V>> match, bool isNullThrow = true)
        {
            // Pairs are tested in the dictionary's enumeration order, and the first match is
            // returned.
            foreach (var pair in dic)
            {
                if (match.Invoke(pair))
                {
                    return pair;
                }
            }

            if (isNullThrow)
            {
                throw new KeyNotFoundException("Key and pair has not fonud in this dictionary");
            }
            // With isNullThrow false, a miss returns a pair holding default key and default value.
            return new KeyValuePair<K, V>();
        }

        public static bool TryGetPair<K, V>(this Dictionary<K, V> dic, Predicate<KeyValuePair<K, V>> match, out KeyValuePair<K, V> result)
        {
            result = default(KeyValuePair<K, V>);
            foreach (var pair in dic)
            {
                if (match.Invoke(pair))
                {
                    result = pair;
                    return true;
                }
            }

            return false;
        }

        public static T Find<T>(this T[] array, Func<T, bool> condition)
        {
            for (int i = 0; i < array.Length; i++)
            {
                if (condition.Invoke(array[i]))
                {
                    return array[i];
                }
            }
            // A miss returns default(T), which cannot be told apart from a matching default
            // element; TryFind reports the difference.
            return default(T);
        }
        public static T[] FindAll<T>(this T[] array, Func<T, bool> condition)
        {
            List<T> list = new List<T>();
            for (int i = 0; i < array.Length; i++)
            {
                if (condition.Invoke(array[i]))
                {
                    list.Add(array[i]);
                }
            }
            return list.ToArray();
        }

        public static T GetMax<T, Q>(this T[] array, Func<T, Q> condition) where Q : IComparable
        {
            // An empty array throws IndexOutOfRangeException here.
            T maxItem = array[0];
            for (int i = 0; i < array.Length; i++)
            {
                // The comparison is strict, so on ties the earliest element wins. The key of the
                // current best is recomputed on every pass.
                if (condition.Invoke(maxItem).CompareTo(condition.Invoke(array[i])) < 0)
                {
                    maxItem = array[i];
                }
            }
            return maxItem;
        }


        public static T GetMin<T, Q>(this T[] array, Func<T, Q> condition) where Q : IComparable
        {
            T minItem = array[0];
            for (int i = 0; i < array.Length; i++)
            {
                if (condition.Invoke(minItem).CompareTo(condition.Invoke(array[i])) > 0)
                {
                    minItem = array[i];
                }
            }
            return minItem;
        }

        public static void OrderBy<T, Q>(this T[] array, Func<T, Q> condition) where Q : IComparable
        {
            // Bubble sort: pass i carries the largest remaining key to position Length-1-i, so the
            // inner bound shrinks each pass.
            for (int i = 0; i < array.Length - 1; i++)
            {
                for (int j = 0; j < array.Length - 1 - i; j++)
                {
                    // Swapping only on a strictly greater key keeps equal keys in their original
                    // order.
                    if (condition.Invoke(array[j]).CompareTo(condition.Invoke(array[j + 1])) > 0)
                    {
                        var temp = array[j];
                        array[j] = array[j + 1];
                        array[j + 1] = temp;
                    }
                }
            }
        }
        public static void OrderDescding<T, Q>(this T[] array, Func<T, Q> condition) where Q : IComparable
        {
            for (int i = 0; i < array.Length - 1; i++)
            {
                for (int j = 0; j < array.Length - 1 - i; j++)
                {
                    // This is the same bubble sort with the comparison reversed, so the smallest
                    // keys sink to the end.
                    if (condition.Invoke(array[j]).CompareTo(condition.Invoke(array[j + 1])) < 0)
                    {
                        var temp = array[j];
                        array[j] = array[j + 1];
                        array[j + 1] = temp;
                    }
                }
            }
        }


        public static Q[] Select<T, Q>(this T[] array, Func<T, Q> condition)
        {
            // The result is a new array of the same length, and the source array is left
            // unchanged.
            Q[] rev = new Q[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                rev[i] = condition.Invoke(array[i]);
            }
            return rev;
        }
    }
}
