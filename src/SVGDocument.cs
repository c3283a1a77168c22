using System;
using Svg;

/// <summary>
/// 解析好的 SVG 文档, 由 SVGAssets.CreateDocument 创建, 用 SVGSurface.Draw 绘制.
/// </summary>
public class SVGDocument : IDisposable
{
    internal SvgDocument Document { get; private set; }

    internal SVGDocument(SvgDocument document)
    {
        Document = document;
    }

    public void Dispose()
    {
        Document = null;
    }
}
