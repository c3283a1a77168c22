/*
 * Converts shapes to and from their serializable SVGModule form and rasterizes SVG text to
 * textures. ToSVG rebuilds a shape by type name through ReflectionManager and a (width, height,
 * style) constructor, then applies the stored config. DrawSVG renders through an SVG surface when
 * one can be created, and otherwise loads PNG bytes converted from the XML.
 */
using System;
using UnityEngine;

public static class SvgUtil
{
    public static SVGModule GetVGModule(this SVGShape shape)
    {
        return new SVGModule()
        {
            Config = shape.GetConfig(),
            Height = shape.viewBox.height,
            Width = shape.viewBox.width,
            Style = shape.Style,
            Type = shape.GetType().Name
        };
    }

    public static SVGShape ToSVG(this SVGModule module)
    {
        // The named type needs a public constructor taking width, height and style in that order,
        // or CreateInstance throws.
        var r = (SVGShape)Activator.CreateInstance(ReflectionManager.GetType(module.Type), module.Width, module.Height, module.Style);
        r.SetConfig(module.Config);
        return r;
    }
    /// <summary>
    /// 绘制SVG图片
    /// </summary>
    /// <param name="svgXml"></param>
    /// <param name="size"></param>
    /// <returns></returns>
    internal static Texture2D DrawSVG(string svgXml, Vector2 size)
    {
        // Only negative sizes become 1. Zero or a fraction passes through and the uint cast
        // truncates it, e.g. 0.5 becomes 0.
        if (size.x < 0) size.x = 1;
        if (size.y < 0) size.y = 1;
        // A default Color is transparent black, so the background stays clear, and the texture is
        // made non-readable after upload.
        return DrawSVG(svgXml, (uint)size.x, (uint)size.y, new Color(), true);
    }


    public static string ToSVGXML(this SVGModule module)
    {
        return module.ToSVG().ToString();
    }
    /// <summary>
    /// 渲染大量 svg 图片会导致卡顿，不建议使用。
    /// </summary>
    /// <param name="svgXml"></param>
    /// <param name="texWidth"></param>
    /// <param name="texHeight"></param>
    /// <returns></returns>
    internal static Texture2D DrawSVG(string svgXml, uint texWidth, uint texHeight, Color clearColor, bool makeNoLongerReadable)
    {
        // Built without mipmaps, with bilinear filtering and clamped edges.
        Texture2D tex = new Texture2D((int)texWidth, (int)texHeight, TextureFormat.ARGB32, false)
        {
            filterMode = FilterMode.Bilinear,
            wrapMode = TextureWrapMode.Clamp
        };

        // If no surface can be created, this falls back to TalbevikCor PNG conversion. That texture
        // ignores clearColor and stays readable.
        if (SVGAssets.TryCreateSurface(texWidth, texHeight, out var surface) == false)
        {
            Debug.LogWarning("create svg surface fall, turn hinxcor svg creation.");
            var bytes = CalraRio.SVG.SVGUtil.SVG2Png(svgXml);
            tex.LoadImage(bytes);
            return tex;
        }
        var doc = SVGAssets.CreateDocument(svgXml);
        if (doc != null)
        {
            surface.Draw(doc, new SVGColor(clearColor.r, clearColor.g, clearColor.b, clearColor.a), SVGRenderingQuality.Good);
            // Copies the surface pixels into the texture. Apply then uploads them and drops the
            // CPU copy when makeNoLongerReadable is true.
            surface.Copy(tex, true);
            tex.Apply(true, makeNoLongerReadable);
            surface.Dispose();
            doc.Dispose();
            return tex;
        }
        else
        {
            // An unparsable document frees the surface and yields null, so callers must handle a
            // null texture.
            surface.Dispose();
            return null;
        }
    }
}
