using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Svg down arrow.
/// Example :
/// <code>
/// string svgBody = "<g transform=\"translate(15 15)\"><polygon points =\"Width / 4,0 Width*3/4,0 Width*3/4,Width/2 width,Width/2 Width/2,Width Width/0,Width/2 Width/4,Width/2 \" fill=\"black\"/></g>";
/// string body = SVGUtil.MAKE_BODY(new float[] { 30, 30, 30, 30 }, svgBody);
/// SVGUtil.SaveToSVG(Application.dataPath + "/Resources/down_arrow.svg", body);
/// //you can later uses:
/// image.sprite = Resources.Load<Sprite>("down_arrow");
/// </code>
/// <code>
/// SVGShape shape = new SvgShape_DownArrow(100, 200, new SVGStrokeStyle(Color.red));
/// Sprite sprite = SVGUtil.SVG2Sprite(shape.GetBody(), new float[4] { 10, 10, 10, 10 }, shape.Width, shape.Height);
/// image.sprite = sprite;
/// </code>
/// </summary>
public class SvgShape_DownArrow : SVGShape {
    public SvgShape_DownArrow(float width, float height, StrokeStyle strokeStyle) : base(width, height, strokeStyle) {
    }

    /// <summary>
    /// Down arrow: a shaft half the width wide from the top, then a head as wide as the full width.
    /// </summary>
    protected override string GetBody() {
        float width = GetWidth();
        float height = GetHeight();

        // When taller than wide, the head is width/2 tall. For 100x200 the shaft ends at y=150 and
        // the tip is at 200.
        if (height / width > 1) {
            return string.Format("<g transform=\"translate({0} {0})\"><polygon points =\"{2},{1} {4},{1} {4},{6} {5},{6} {3},{7} {1},{6} {2},{6} \" {8} /></g>",
            Style.Width / 2,//0
            0,//1
            width / 4,//2
            width * 0.5f,//3
            width * 0.75f,//4
            width,//5
            height - width / 2,//6
            height,//7
            Style.ToString());
        } else {
            // Otherwise the head takes the bottom half of the height.
            return string.Format("<g transform=\"translate({0} {0})\"><polygon points =\"{2},{1} {4},{1} {4},{6} {5},{6} {3},{7} {1},{6} {2},{6} \" {8} /></g>",
            Style.Width / 2f,//0
            0,//1
            width / 4,//2
            width * 0.5f,//3
            width * 0.75f,//4
            width,//5
            height / 2,//6
            height,//7
            Style.ToString());
        }
    }

}
