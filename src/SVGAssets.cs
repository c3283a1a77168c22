using System;
using System.Xml;
using Svg;

/// <summary>
/// 创建 SVG 绘制面和文档.
/// </summary>
public static class SVGAssets
{
    /// <summary>
    /// 绘制面每边的最大像素数.
    /// </summary>
    public const uint MaxSurfaceSize = 8192;

    /// <summary>
    /// 宽高为 0 或超过 MaxSurfaceSize, 或位图建不出来时返回 false.
    /// </summary>
    public static bool TryCreateSurface(uint width, uint height, out SVGSurface surface)
    {
        surface = null;
        if (width == 0 || height == 0 || width > MaxSurfaceSize || height > MaxSurfaceSize)
            return false;
        try
        {
            surface = new SVGSurface((int)width, (int)height);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// 解析 SVG 文本; 不是 SVG 时返回 null. 不读取外部 DTD 和实体.
    /// </summary>
    public static SVGDocument CreateDocument(string svgXml)
    {
        try
        {
            var xml = new XmlDocument { XmlResolver = null };
            xml.LoadXml(svgXml);
            return new SVGDocument(SvgDocument.Open(xml));
        }
        catch (Exception)
        {
            return null;
        }
    }
}
