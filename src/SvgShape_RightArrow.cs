using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Svg RightArrow.
/// Example :
/// <code>
/// string svgBody = "<g transform=\"translate(15 15)\"><polygon points =\"Width / 2,0 Width,Width/2 Width / 2,Width Width / 2, Width/4*3  0,Width/4*3  0,Width/4*1  Width / 2,Width/4*1\" fill=\"black\"/></g>";
/// string body = SVGUtil.MAKE_BODY(new float[] { 30, 30, 30, 30 }, svgBody);
/// SVGUtil.SaveToSVG(Application.dataPath + "/Resources/right_arrow.svg", body);
/// //you can later uses:
/// image.sprite = Resources.Load<Sprite>("right_arrow");
/// </code>
/// <code>
/// SVGShape shape = new SvgShape_RightArrow(100, 200, new SVGStrokeStyle(Color.red));
/// Sprite sprite = SVGUtil.SVG2Sprite(shape.GetBody(), new float[4] { 10, 10, 10, 10 }, shape.Width, shape.Height);
/// image.sprite = sprite;
/// </code>
/// </summary>
public class SvgShape_RightArrow : SVGShape {
    public SvgShape_RightArrow(float width, float height, StrokeStyle strokeStyle) : base(width, height, strokeStyle) {
    }

    protected override string GetBody() {
        float width = GetWidth();
        float height = GetHeight();

        if (width / height > 1) {
            return string.Format("<g transform=\"translate({0} {0})\"><polygon points =\"{2},{1} {3},{5} {2},{7} {2},{6} {1},{6} {1},{4} {2},{4} \" {8} /></g>",
             Style.Width / 2,//0
            0,//1
            width - height / 2,//2
            width,//3
            height * 0.25f,//4
            height * 0.5f,//5
            height * 0.75f,//6
            height,//7
            Style.ToString());
        } else {
            return string.Format("<g transform=\"translate({0} {0})\"><polygon points =\"{2},{1} {3},{5} {2},{7} {2},{6} {1},{6} {1},{4} {2},{4}\" {8} /></g>",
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
