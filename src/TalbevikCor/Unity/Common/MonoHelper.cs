using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;

namespace TalbevikCor.Unity.Common
{
    /// <summary>
    /// 组件, 颜色与文本转换的常用函数.
    /// </summary>
    public static class MonoHelper
    {
        /// <summary>
        /// 取物体上的组件, 没有时添加一个.
        /// </summary>
        public static T RawComponent<T>(this GameObject gameObject) where T : Component
        {
            T component = gameObject.GetComponent<T>();
            if (component == null)
            {
                component = gameObject.AddComponent<T>();
            }
            return component;
        }

        /// <summary>
        /// transform 的 RectTransform; 不是 UI 物体时为 null.
        /// </summary>
        public static RectTransform GetRect(Transform transform)
        {
            return transform as RectTransform;
        }

        /// <summary>
        /// 调用事件; 监听者抛出的异常被记录, 不向外传.
        /// </summary>
        public static void TryInvoke<T>(UnityEvent<T> unityEvent, T arg)
        {
            if (unityEvent == null)
            {
                return;
            }
            try
            {
                unityEvent.Invoke(arg);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// 读 Vector2 的文本, 如 "(1.00, 2.00)" 或 "1,2".
        /// </summary>
        public static Vector2 ParseToVector2(string text)
        {
            string[] parts = text.Trim().TrimStart('(').TrimEnd(')').Split(',');
            if (parts.Length != 2)
            {
                throw new FormatException("Not a Vector2: " + text);
            }
            return new Vector2(
                float.Parse(parts[0].Trim(), CultureInfo.InvariantCulture),
                float.Parse(parts[1].Trim(), CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// 颜色转 HSV, 三个分量都在 0..1 (x=H, y=S, z=V).
        /// </summary>
        public static Vector3 GetHSVFromRGB(Color rgb)
        {
            float h, s, v;
            Color.RGBToHSV(rgb, out h, out s, out v);
            return new Vector3(h, s, v);
        }

        /// <summary>
        /// HSV (都在 0..1) 转颜色, alpha 为 1.
        /// </summary>
        public static Color GetRGBFromHSV(Vector3 hsv)
        {
            return Color.HSVToRGB(hsv.x, hsv.y, hsv.z);
        }

        /// <summary>
        /// HDR 颜色 = 基色 * 2^intensity (alpha 不变).
        /// </summary>
        public static Color HDR(this Color baseColor, float intensity)
        {
            float scale = Mathf.Pow(2, intensity);
            return new Color(baseColor.r * scale, baseColor.g * scale, baseColor.b * scale, baseColor.a);
        }

        /// <summary>
        /// 把 HDR 颜色分成基色与强度: 最大分量超过 1 时取 log2 为强度, 否则强度为 0.
        /// </summary>
        public static Color HDR(this Color hdrColor, out float intensity)
        {
            float max = Mathf.Max(hdrColor.r, Mathf.Max(hdrColor.g, hdrColor.b));
            intensity = max > 1 ? (float)Math.Log(max, 2) : 0;
            return HDR(hdrColor, -intensity);
        }
    }
}
