using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Svg double arrow horizontal.
/// Example :
/// <code>
/// string svgBody = "<g transform=\"translate(15 15)\"><polygon points =\"Width / 2,0 Width / 2,Width/5*1 Width*4/5,Width/5*1 Width*4/5,0 width,Width/2 Width*4/5,Width Width*4/5,Width/5*4 Width/2,Width/5*4 Width/2,Width 0,Width/2 Width/2,0 \" fill=\"black\" /></g>";
/// string svg = SVGUtil.MAKE_BODY(new float[] { 30, 30, 30, 30 }, svgBody);
/// SVGUtil.SaveToSVG(Application.dataPath + "/Resources/double_arrow_horizontal.svg",svg);
/// //you can later uses:
/// image.sprite = Resources.Load<Sprite>("double_arrow_horizontal");
/// </code>
/// <code>
/// SVGShape shape = new SvgShape_DoubleArrowHorizontal(100, 200, new SVGStrokeStyle(Color.red));
/// Sprite sprite = SVGUtil.SVG2Sprite(shape.GetBody(), new float[4] { 10, 10, 10, 10 }, shape.Width, shape.Height);
/// image.sprite = sprite;
/// </code>
/// </summary>
public class SvgShape_DoubleArrowHorizontal : SVGShape {
    public SvgShape_DoubleArrowHorizontal(float width, float height, StrokeStyle strokeStyle) : base(width, height, strokeStyle) {
    }

    /// <summary>
    /// Outline of a horizontal arrow with heads at both ends; each head is a right isosceles
    /// triangle as long as half the height.
    /// </summary>
    protected override string GetBody() {
        float width = GetWidth();
        float height = GetHeight();

        // When wider than tall, the shaft runs from height/2 to width-height/2. For 200x100 the
        // heads end at 50 and 150, and the shaft covers y 25 to 75.
        if (width / height > 1) { //deal with unsquare
            return string.Format("<g transform=\"translate({0} {0})\"><polygon points =\"{2},{1} {2},{5} {3},{5} {3},{1} {4},{6} {3},{8} {3},{7} {2},{7} {2},{8} {1},{6} \" {9} /></g>",
            Style.Width / 2,//0
            0,//1
            height / 2,//2
            width - height / 2,//3
            width,//4
            height * 0.25f,//5
            height * 0.5f,//6
            height * 0.75f,//7
            height,//8
            Style.ToString());
        } else {
            // When not wider than tall, both head bases are at width/2, so the shaft has zero
            // length and only the two heads are drawn.
            return string.Format("<g transform=\"translate({0} {0})\"><polygon points =\"{2},{1} {2},{5} {3},{5} {3},{1} {4},{6} {3},{8} {3},{7} {2},{7} {2},{8} {1},{6} \" {9} /></g>",
            Style.Width / 2,//0
            0,//1
            width / 2,//2
            width / 2,//3
            width,//4
            height * 0.25f,//5
            height * 0.5f,//6
            height * 0.75f,//7
            height,//8
            Style.ToString());
        }

    }

}
