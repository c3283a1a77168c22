/*
 * Serializable form of a shape: type name, view box size, stroke style and config. The implicit
 * bool lets callers write if (module) as a null test.
 */
using System.Xml.Serialization;

///序列化shapesvg的模包体
public class SVGModule
{
    public string Type { get; set; }
    public float Width { get; set; }
    public float Height { get; set; }
    public StrokeStyle Style { get; set; }
    public string Config { get; set; }

    public static implicit operator bool(SVGModule module)
    {
        return module != null;
    }
}
