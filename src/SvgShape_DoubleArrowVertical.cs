using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Svg double arrow vertical.
/// Example :
/// <code>
/// string svgBody = "<g transform=\"translate(15 15)\"><polygon points =\"Width / 2,0 Width / 2,Width/5*1 Width*4/5,Width/5*1 Width*4/5,0 width,Width/2 Width*4/5,Width Width*4/5,Width/5*4 Width/2,Width/5*4 Width/2,Width 0,Width/2 Width/2,0 \" fill=\"black\" /></g>";
/// string svg = SVGUtil.MAKE_BODY(new float[] { 30, 30, 30, 30 }, svgBody);
/// SVGUtil.SaveToSVG(Application.dataPath + "/Resources/double_arrow_vertical.svg",svg);
/// //you can later uses:
/// image.sprite = Resources.Load<Sprite>("double_arrow_vertical");
/// </code>
/// <code>
/// SVGShape shape = new SvgShape_DoubleArrowVertical(100, 200, new SVGStrokeStyle(Color.red));
/// Sprite sprite = SVGUtil.SVG2Sprite(shape.GetBody(), new float[4] { 10, 10, 10, 10 }, shape.Width, shape.Height);
/// image.sprite = sprite;
/// </code>
/// </summary>
public class SvgShape_DoubleArrowVertical : SVGShape {
    public SvgShape_DoubleArrowVertical(float width, float height, StrokeStyle strokeStyle) : base(width, height, strokeStyle) {
    }

    /// <summary>
    /// Vertical form of the double arrow: the heads sit at the top and bottom, each half the width
    /// long.
    /// </summary>
    protected override string GetBody() {
        float width = GetWidth();
        float height = GetHeight();

        // When taller than wide, the heads end at width/2 and height-width/2. For 100x200 that is
        // 50 and 150, and the shaft covers x 25 to 75.
        if (height / width > 1) { //deal with unsquare
            return string.Format("<g transform=\"translate({0} {0})\"><polygon points =\"{1},{2} {5},{2} {5},{3} {1},{3} {6},{4} {8},{3} {7},{3} {7},{2} {8},{2} {6},{1} \" {9} /></g>",
            Style.Width / 2,//0
            0,//1
            width / 2,//2
            height - width / 2,//3
            height,//4
            width * 0.25f,//5
            width * 0.5f,//6
            width * 0.75f,//7
            width,//8
            Style.ToString());
        } else {
            // When not taller than wide, both head bases are at height/2, so only two touching
            // heads are left.
            return string.Format("<g transform=\"translate({0} {0})\"><polygon points =\"{1},{2} {5},{2} {5},{3} {1},{3} {6},{4} {8},{3} {7},{3} {7},{2} {8},{2} {6},{1} \" {9} /></g>",
             Style.Width / 2,//0
            0,//1
            height / 2,//2
            height / 2,//3
            height,//4
            width * 0.25f,//5
            width * 0.5f,//6
            width * 0.75f,//7
            width,//8
            Style.ToString());
        }
    }

}
