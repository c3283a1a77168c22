/// <summary>
/// SVG 绘制质量: Good 抗锯齿, Faster 不抗锯齿.
/// </summary>
public enum SVGRenderingQuality
{
    Faster,
    Good,
}
