using System.Globalization;
using UnityEngine;

/// <summary>
/// 一个 SVG 形状: 子类用 GetBody 画出宽 Width 高 Height 的图形, ToString 给出整个 SVG 文档.
/// 子类有附加参数时通过 GetConfig/SetConfig 存取 (SVGModule.Config).
/// </summary>
public abstract class SVGShape
{
    public float Width { get; }

    public float Height { get; }

    public StrokeStyle Style { get; }

    /// <summary>
    /// 形状本身的区域 (不含描边).
    /// </summary>
    public Rect viewBox => new Rect(0, 0, Width, Height);

    protected SVGShape(float width, float height, StrokeStyle strokeStyle)
    {
        Width = width;
        Height = height;
        Style = strokeStyle ?? new StrokeStyle();
    }

    public float GetWidth()
    {
        return Width;
    }

    public float GetHeight()
    {
        return Height;
    }

    /// <summary>
    /// 没有附加参数的形状为空字符串.
    /// </summary>
    public virtual string GetConfig()
    {
        return string.Empty;
    }

    public virtual void SetConfig(string config)
    {
    }

    protected abstract string GetBody();

    /// <summary>
    /// 整个 SVG 文档; 画布四周各多出半个描边宽度.
    /// </summary>
    public override string ToString()
    {
        float w = Width + Style.Width;
        float h = Height + Style.Width;
        return string.Format(CultureInfo.InvariantCulture,
            "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"{0}\" height=\"{1}\" viewBox=\"0 0 {0} {1}\">{2}</svg>",
            w, h, GetBody());
    }
}
