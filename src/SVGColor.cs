/// <summary>
/// SVG 绘制用的颜色, 各分量 0..1.
/// </summary>
public struct SVGColor
{
    public float r;
    public float g;
    public float b;
    public float a;

    public SVGColor(float r, float g, float b, float a)
    {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }

    internal System.Drawing.Color ToDrawingColor()
    {
        // FromArgb takes alpha first, with each channel in 0..255.
        return System.Drawing.Color.FromArgb(channel(a), channel(r), channel(g), channel(b));
    }

    private static int channel(float v)
    {
        // Clamps to 0..1, then scales and rounds, so 0.5 gives 128 and 1.2 gives 255.
        return (int)System.Math.Round(System.Math.Max(0f, System.Math.Min(1f, v)) * 255f);
    }
}
