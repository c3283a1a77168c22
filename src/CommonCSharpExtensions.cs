/*
 * Defines small float colour structs for HSV and RGB, with arithmetic and implicit conversions to
 * and from Unity's Vector3 and Color. HSV maps onto Vector3 as (H, S, V), and the RGB–HSV
 * conversions go through MonoHelper's GetHSVFromRGB and GetRGBFromHSV, with casts on their
 * results.
 */
using System;
using UnityEngine;

public struct HSV
{
    public float H { get; set; }
    public float S { get; set; }
    public float V { get; set; }

    /// <summary>
    /// SV packs saturation and value into one Vector2 (x = S, y = V), and setting it leaves H
    /// unchanged.
    /// </summary>
    public Vector2 SV {
        get
        {
            return new Vector2(S, V);
        }
        set { S = value.x; V = value.y; }
    }
    public HSV(float h, float s, float v)
    {
        this.H = h;
        this.S = s;
        this.V = v;
    }
    [Obsolete("May not functional")]
    public static HSV operator -(HSV left, HSV right)
    {
        return new HSV(left.H - right.H, left.S - right.S, left.V - right.V); 
    }
    public static implicit operator HSV(Vector3 vector)
    {
        return new HSV(vector.x, vector.y, vector.z);
    }
    public static implicit operator Vector3(HSV hsv)
    {
        return new Vector3(hsv.H, hsv.S,hsv.V);
    }
}

public struct RGB
{
    public float r { get; set; }
    public float g { get; set; }
    public float b { get; set; }
    public RGB(float r, float g, float b)
    {
        this.r = r;
        this.g = g;
        this.b = b;
    }
    public static RGB white
    {
        get
        {
            return new RGB(1f, 1f, 1f);
        }
    }
    public static RGB Black
    {
        get
        {
            return new RGB(0, 0, 0);
        }
    }
    public static RGB Red
    {
        get
        {
            return new RGB(1, 0, 0);
        }
    }
    
    public static RGB operator -(RGB left, RGB right)
    {
        return new RGB(left.r - right.r, left.g - right.g, left.b - right.b);
    }
    public static RGB operator +(RGB left, RGB right)
    {
        return new RGB(left.r + right.r, left.g + right.g, left.b + right.b);
    }
    /// <summary>
    /// Scaling changes the by-value copy of left, so the caller's RGB is untouched. For example,
    /// (0.5, 1, 0.2) * 2 gives (1, 2, 0.4), with no clamping to 0–1.
    /// </summary>
    public static RGB operator *(RGB left, float value)
    {
        left.r *= value;
        left.g *= value;
        left.b *= value;
        return left;
    }
    public static RGB operator *(float value,RGB left)
    {
        left.r *= value;
        left.g *= value;
        left.b *= value;
        return left;
    }
    /// <summary>
    /// Dividing by zero follows float rules and gives infinities or NaN instead of throwing.
    /// </summary>
    public static RGB operator /(RGB left, float value)
    {
        left.r /= value;
        left.g /= value;
        left.b /= value;
        return left;
    }
    /// <summary>
    /// Alpha is not carried across: the three-argument Color constructor gives alpha 1, and
    /// converting from Color drops a.
    /// </summary>
    public static implicit operator Color(RGB rgb)
    {
        return new Color(rgb.r, rgb.g, rgb.b);
    }
    public static implicit operator RGB(Color rgb)
    {
        return new RGB(rgb.r, rgb.g, rgb.b);
    }
    public static implicit operator HSV(RGB c)
    {
        return (HSV)TalbevikCor.Unity.Common.MonoHelper.GetHSVFromRGB(c);
    }
    public static implicit operator RGB(HSV c)
    {
        return (RGB)TalbevikCor.Unity.Common.MonoHelper.GetRGBFromHSV(c);
    }
}
