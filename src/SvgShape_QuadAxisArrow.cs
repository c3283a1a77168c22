using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Svg quad axis arrow.
/// Example :
/// <code>
/// string svgBody = "<g transform=\"translate(" + Style.Width / 2 + " " + Style.Width / 2 + ")\"><polygon points =\"Width / 2,0 Width / 2+15,15 Width - 30 - 15,15 Width/2 - Width/5/2,15 Width/2 - 15,Width/2 - Width/5/2 Width/2 - 15,Width - (15 + Width/5/2 - Width/30/2) Width/2 - 15/2,Width - (15 + Width/5/2) Width/2 - Width/30/2,Width - (15 + Width/5/2 - Width/30/2) Width/2 - Width/30/2,Width - 15 Width/2+Width/30/2,Width - 15 Width/2+Width/30/2,Width - (15 + Width/5/2 - Width/30/2) Width/2 + 15/2,Width - (15 + Width/5/2) Width/2 + 15,Width - (15 + Width/5/2 - Width/30/2) Width/2 + 15,Width - 15 15,Width/2+Width/5/2 15,Width/2+15 15,Width/2+Width/30/2 15,Width/2+Width/30/2 Width/2+Width/5/2,Width/2+15 Width - 30 - 15,Width/2+Width/5/2 Width - 30 - 15,Width/2+Width/30/2 Width - (15 + Width/5/2 - Width/30/2),Width/2+Width/30/2 Width - (15 + Width/5/2 - Width/30/2),Width - 15 Width - (15 + Width/5/2 - Width/30/2),Width/2+15/2 Width - (15 + Width/5/2),Width/2+15 Width - (15 + Width/5/2 - Width/30/2),Width/2+15 Width - 15,Width/2+Width/30/2 Width/2+Width/30/2,Width/2+Width/30/2 Width/2+Width/5/2,Width/2+15 15,Width/2+Width/5/2\" fill=\"black\"/></g>";
/// string body = SVGUtil.MAKE_BODY(new float[] { 30, 30, 30, 30 }, svgBody);
/// SVGUtil.SaveToSVG(Application.dataPath + "/Resources/quad_axis_arrow.svg", body);
/// //you can later uses:
/// image.sprite = Resources.Load<Sprite>("quad_axis_arrow");
/// </code>
/// </summary>
public class SvgShape_QuadAxisArrow : SVGShape {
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

    public SvgShape_QuadAxisArrow(float width, float height, StrokeStyle strokeStyle) : base(width, height, strokeStyle) {
        // The default head size is a fifth of the shorter side. For 100x200 that makes control1 =
        // control2 = 20 and control3 = 13.33.
        control1 = control2 = (width > height ? GetHeight() : GetWidth()) / 5.0f;
        control3 = control2 * 2 / 3;
    }

    public override string GetConfig() {
        return string.Format("{0} {1} {2}", control1, control2, control3);
    }

    /// <summary>
    /// Expects three space-separated numbers; fewer leaves every value as it was. Each value that
    /// fails to parse keeps its old value and logs a warning.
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
    /// Four-way arrow: control1 is the depth of each head, control2 the shaft thickness and
    /// control3 the half-width of a head beyond the shaft.
    /// </summary>
    protected override string GetBody() {
        float width = GetWidth();
        float height = GetHeight();

        // maxSpace is the room on each side of the shaft between the two opposite heads. For width
        // 100 with 20 and 20 that is (100-40-20)/2 = 20.
        float maxSpace = (width - 2 * control1 - control2) / 2;
        float maxSpace2 = (height - 2 * control1 - control2) / 2;
        // control3 is clamped against the shorter side's space, so heads cannot overlap; the
        // clamped value is written back to the field.
        control3 = Mathf.Clamp(control3, 0, (width > height ? maxSpace2 : maxSpace));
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

        float y1_ = height / 2;

        float y22 = height - x33;
        float y33 = height - x22;
        float y44 = height - x11;

        float y55 = height;

        // The point list runs around the outline through the four tips; the numbered comments
        // count the vertices written so far.
        return string.Format("<g transform=\"translate({0} {0})\"><polygon points=\"{3},{10} "
            + "{5},{1} " + "{7},{10} " + "{6},{10} " + "{6},{12} "//6
            + "{8},{12}" + " {8},{11} " + "{9},{13} " + "{8},{15} " + "{8},{14} "//11
            + "{6},{14}" + " {6},{16} " + "{7},{16} " + "{5},{17} " + "{3},{16} "//16
            + "{4},{16} " + "{4},{14} " + "{2},{14} " + "{2},{15} " + "{1},{13} "//21
            + "{2},{11} " + "{2},{12} " + "{4},{12} " + "{4},{10}\" {18} /></g>",

            Style.Width / 2,//0
            x, y1, y2, y3, x1, x2, x3, x4, x5, x11, x22, x33, y1_, y22, y33, y44, y55, Style.ToString());
    }

}
