/*
 * Looks up colors by exact name in a serialized array and returns the first match.
 */
using System;
using UnityEngine;

/// <summary>
/// 一组按名字取用的颜色（编辑器的命名资源）。
/// </summary>
[CreateAssetMenu()]
public class ColorProfile : ScriptableObject
{
    [Serializable]
    public class NamedColor
    {
        public string name;
        public Color color;
    }

    public NamedColor[] colors = new NamedColor[0];

    /// <summary>
    /// 没有这个名字时返回洋红色，让缺失的颜色一眼可见。
    /// </summary>
    public Color this[string name]
    {
        get
        {
            foreach (var item in colors)
            {
                // Ordinal string equality: case must match, and with duplicate names the first
                // entry wins.
                if (item.name == name)
                {
                    return item.color;
                }
            }
            return Color.magenta;
        }
    }
}
