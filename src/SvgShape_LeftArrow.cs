using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Svg LeftArrow.
/// Example :
/// <code>
/// string svgBody = "<g transform=\"translate(15 15)\"><polygon points =\"Width / 2,0 Width / 2,Width/4*1 Width,Width/4*1 Width,Width/4*3 Width*1/2,Width/4*3 Width*1/2,Width 0,Width/2\" fill=\"black\"/></g>";
/// string body = SVGUtil.MAKE_BODY(new float[] { 30, 30, 30, 30 }, svgBody);
/// SVGUtil.SaveToSVG(Application.dataPath + "/Resources/left_arrow.svg", body);
/// //you can later uses:
/// image.sprite = Resources.Load<Sprite>("left_arrow");
/// </code>
/// <code>
/// SVGShape shape = new SvgShape_LeftArrow(100, 200, new SVGStrokeStyle(Color.red));
/// Sprite sprite = SVGUtil.SVG2Sprite(shape.GetBody(), new float[4] { 10, 10, 10, 10 }, shape.Width, shape.Height);
/// image.sprite = sprite;
/// </code>
/// </summary>
public class SvgShape_LeftArrow : SVGShape {
    public SvgShape_LeftArrow(float width, float height, StrokeStyle strokeStyle) : base(width, height, strokeStyle) {
    }

    /// <summary>
    /// Left-pointing arrow: the tip is at x=0, mid-height, and the shaft is half the height thick.
    /// </summary>
    protected override string GetBody() {
        float width = GetWidth();
        float height = GetHeight();

        // When wider than tall, the head is height/2 long. For 200x100 its base is at x=50.
        if (width / height > 1) {
            return string.Format("<g transform=\"translate({0} {0})\"><polygon points =\"{2},{1} {2},{4} {3},{4} {3},{6} {2},{6} {2},{7} {1},{5}\" {8} /></g>",
            Style.Width / 2,//0
            0,//1
            height / 2,//2
            width,//3
            height * 0.25f,//4
            height * 0.5f,//5
            height * 0.75f,//6
            height,//7
            Style.ToString());
        } else {
            // Otherwise the head takes the left half of the width.
            return string.Format("<g transform=\"translate({0} {0})\"><polygon points =\"{2},{1} {2},{4} {3},{4} {3},{6} {2},{6} {2},{7} {1},{5}\" {8} /></g>",
            Style.Width / 2,//0
            0,//1
            width / 2,//2
            width,//3
            height * 0.25f,//4
            height * 0.5f,//5
            height * 0.75f,//6
            height,//7
            Style.ToString());
        }
    }

}
