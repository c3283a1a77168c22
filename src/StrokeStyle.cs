using System.Globalization;
using UnityEngine;

/// <summary>
/// 描边和填充的样式, 写成 SVG 元素的属性 (见 ToString). SVGModule 里随形状一起序列化.
/// </summary>
public class StrokeStyle
{
    /// <summary>
    /// 描边的宽度; 形状整体向内平移一半, 描边不会被裁掉.
    /// </summary>
    public float Width { get; set; }

    public Color Stroke { get; set; } = Color.black;

    public Color Fill { get; set; } = Color.black;

    /// <summary>
    /// 例: fill="#FF0000" fill-opacity="1" stroke="#000000" stroke-opacity="1" stroke-width="2".
    /// </summary>
    public override string ToString()
    {
        return string.Format(CultureInfo.InvariantCulture,
            "fill=\"{0}\" fill-opacity=\"{1}\" stroke=\"{2}\" stroke-opacity=\"{3}\" stroke-width=\"{4}\"",
            Hex(Fill), Fill.a, Hex(Stroke), Stroke.a, Width);
    }

    private static string Hex(Color c)
    {
        Color32 c32 = c;
        return string.Format("#{0:X2}{1:X2}{2:X2}", c32.r, c32.g, c32.b);
    }
}
