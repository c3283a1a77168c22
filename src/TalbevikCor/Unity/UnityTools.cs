using UnityEngine;

namespace TalbevikCor.Unity
{
    /// <summary>
    /// Unity 值类型的常用运算.
    /// </summary>
    public static class UnityTools
    {
        /// <summary>
        /// 同时包住 a 与 b 的最小包围盒.
        /// </summary>
        public static Bounds Add(this Bounds a, Bounds b)
        {
            Vector3 min = Vector3.Min(a.min, b.min);
            Vector3 max = Vector3.Max(a.max, b.max);
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }
}
