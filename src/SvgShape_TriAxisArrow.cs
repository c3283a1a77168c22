using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Svg tri axis arrow.
/// Example :
/// <code>
/// string svgBody = "" + "<g transform=\"translate(15 15)\">"
/// + "<polygon points =\"Width/2,0 Width/2+15,15 Width - 30 - 15,15 Width/2 - Width/5/2,15 Width/2 - 15,Width/2 - Width/5/2 Width/2 - 15,Width - 17 - Width/5/2 Width/2 - 15/2,Width - 15 - Width/5/2 Width/2 - Width/30/2,Width - 15 - Width/5/2 + Width/30/2 Width/2 - Width/30/2,Width - 15 Width/2+Width/30/2,Width - 15 Width/2+Width/30/2,Width - 15 - Width/5/2 + Width/30/2 Width/2 + 15/2,Width - 15 - Width/5/2 Width/2 + 15,Width - 15 - Width/5/2 + Width/30/2 Width/2 + 15,Width - 15 15,Width/2+Width/5/2 15,Width/2+15 15,Width/2+Width/30/2 15,Width/2+Width/30/2 Width/2+Width/5/2,Width/2+15 Width - 30 - 15,Width/2+Width/5/2 Width - 30 - 15,Width/2+Width/30/2 Width/2,Width/2+Width/30/2 Width/2,Width - 15 - Width/5/2 + Width/30/2 Width/2 - 15/2,Width/2+15 Width/2 - Width/30/2,Width - 15 - Width/5/2 + Width/30/2 Width/2,Width - 15 Width/2 - Width/30/2,Width - 15 - Width/5/2 - Width/30/2 Width/2 - 15,Width - 17 - Width/5/2 Width/2,Width/2+15 Width/2 - 15,Width/2+Width/5/2\" fill=\"black\"/>" 
/// + "</g>";
/// string body = SVGUtil.MAKE_BODY(new float[] { 30, 30, 30, 30 }, svgBody);
/// SVGUtil.SaveToSVG(Application.dataPath + "/Resources/tri_axis_arrow.svg", body);
/// //you can later uses:
/// image.sprite = Resources.Load<Sprite>("tri_axis_arrow");
/// </code>
/// <code>
/// SVGShape shape = new SvgShape_TriAxisArrow(100, 200, new SVGStrokeStyle(Color.red));
/// Sprite sprite = SVGUtil.SVG2Sprite(shape.GetBody(), new float[4] { 10, 10, 10, 10 }, shape.Width, shape.Height);
/// image.sprite = sprite;
/// </code>
/// </summary>
public class SvgShape_TriAxisArrow : SVGShape {
    /// <summary>
    /// control1 width
    /// </summary>
    public float control1;
    /// <summary>
    /// control2 width
    /// </summary>
    public float control2;
    /// <summary>
    /// control3 width
    /// </summary>
    public float control3;

    /// <summary>
    /// The defaults are the same as the quad arrow's: a fifth of the shorter side for the head
    /// depth and shaft, two thirds of that for control3.
    /// </summary>
    public SvgShape_TriAxisArrow(float width, float height, StrokeStyle strokeStyle) : base(width, height, strokeStyle) {
        control1 = control2 = (width > height ? GetHeight() : GetWidth()) / 5.0f;
        control3 = control2 * 2 / 3;
    }

    public override string GetConfig() {
        return string.Format("{0} {1} {2}", control1, control2, control3);
    }

    /// <summary>
    /// Same config format and fallback rules as the quad arrow: three space-separated numbers, and
    /// any value that fails to parse keeps its old value.
    /// </summary>
    public override void SetConfig(string config) {
        string[] parm = config.Split(new char[] { ' ' });
        if (parm.Length < 3) {
            Debug.LogWarning("SvgShape_TriAxisArrow lost config parm");
            return;
        } else {
            float w;
            if (float.TryParse(parm[0], out w)) {
                control1 = w;
            } else {
                Debug.LogWarningFormat("SvgShape_TriAxisArrow error parse control1 width '{0}'", parm[0]);
            }
            if (float.TryParse(parm[1], out w)) {
                control2 = w;
            } else {
                Debug.LogWarningFormat("SvgShape_TriAxisArrow error parse control2 width '{0}'", parm[1]);
            }
            if (float.TryParse(parm[2], out w)) {
                control3 = w;
            } else {
                Debug.LogWarningFormat("SvgShape_TriAxisArrow error parse control3 width '{0}'", parm[2]);
            }
        }
    }

    /// <summary>
    /// Three-way arrow: heads at the top, left and right, and a shaft running down to the bottom
    /// edge.
    /// </summary>
    protected override string GetBody() {
        float width = GetWidth();
        float height = GetHeight();

        float maxSpace = (width - 2 * control1 - control2) / 2;
        // Before clamping, the vertical limit is a fixed fraction of the height; it is then worked
        // out again from the clamped control3.
        float maxSpace2 = 0.37224f * height;
        control3 = Mathf.Clamp(control3, 0, (width > height ? maxSpace2 : maxSpace));
        // Vertical room is taken from the whole height less the top head and the bottom band. For
        // height 100 with 20, 20 and 13.33 that gives 46.67.
        maxSpace2 = (height - control3 - control1 - control2);
        float hspacing = maxSpace - control3;
        float vspacing = maxSpace2 - control3;

        float x = 0;
        float y1 = control1;
        float y2 = control1 + hspacing;
        float y3 = control1 + maxSpace;

        float x1 = width / 2;

        float x2 = width - y3;
        float x3 = width - y2;
        float x4 = width - y1;

        float x5 = width;

        float x11 = control1;
        float x22 = control1 + vspacing;
        float x33 = control1 + maxSpace2;

        // The side heads' tip sits half a shaft thickness above the bottom band.
        float y4 = height - control3 - control2 / 2;

        float y22 = height - control3;
        float y33 = height;

        // There are 17 outline points; the bottom edge is straight at height, and there is no
        // fourth tip.
        return string.Format("<g transform=\"translate({0} {0})\"><polygon points=\"{3},{10} "
            + "{5},{1} " + "{7},{10} " + "{6},{10} " + "{6},{12} "//6
            + "{8},{12}" + " {8},{11} " + "{9},{13} " + "{8},{15} " + "{8},{14} "//11
            + "{2},{14} " + "{2},{15} " + "{1},{13} " + "{2},{11} " + "{2},{12} "//16
            + "{4},{12} " + "{4},{10} \" {16}/></g>",

            Style.Width / 2,//0
            x, y1, y2, y3, x1, x2, x3, x4, x5, x11, x22, x33, y4, y22, y33, Style.ToString());
    }

}
