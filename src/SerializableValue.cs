/*
 * Holds a name, a type tag and a string-encoded value that can be written to, and read back from,
 * one line of text such as "Speed:1.5 (Float)". Implicit conversions wrap int, float, string, uint
 * and Color into it, and read them back by parsing valueStr on demand. Empty text reads as zero
 * for the numeric types. SetType switches the tag and replaces text that does not parse under the
 * new type with a default. Numbers go through ToString and Parse with the current culture on both
 * sides.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public struct SerializableValue
{
    public enum Type
    {
        Int,
        Float,
        String,
        Uint,
        Color,
    }

    /// <summary>
    /// 属性名
    /// </summary>
    public string FieldName;

    /// <summary>
    /// 属性类型
    /// </summary>
    public Type type;


    /// <summary>
    /// 属性值
    /// </summary>
    public string valueStr;



    public SerializableValue(string source)
    {
        // Expects the shape produced by ToString, such as "Speed:1.5 (Float)". The name ends at the
        // first ':', and the type sits in the last " (...)", so the value between may hold spaces or colons.
        int colon = source.IndexOf(':');
        // A source lacking ':' or " (" gives -1 here, and Substring then throws
        // ArgumentOutOfRangeException.
        int open = source.LastIndexOf(" (");
        FieldName = source.Substring(0, colon);
        // Example: for "Speed:1.5 (Float)", colon is 5 and open is 9. That gives the name "Speed",
        // the value text of 3 characters from index 6, "1.5", and the type text of 5 characters
        // from index 11, "Float".
        valueStr = source.Substring(colon + 1, open - colon - 1);
        Type v = Type.Color;
        // On an unrecognised type name, TryParse writes default(Type), which is Int, so the Color
        // preset in v is overwritten.
        Enum.TryParse<Type>(source.Substring(open + 2, source.Length - open - 3), out v);
        type = v;
    }

    public override string ToString()
    {
        return string.Format("{0}:{1} ({2})", FieldName, valueStr, type);
    }

    /// <summary>
    /// Only the type and the text are copied; FieldName keeps its current value.
    /// </summary>
    public void SetValue(SerializableValue newval)
    {
        type = newval.type;
        valueStr = newval.valueStr;
    }

    #region 显示转换到 

    public static implicit operator SerializableValue(float value)
    {
        var v = new SerializableValue();
        v.type = Type.Float;
        v.valueStr = value.ToString();
        return v;
    }

    public static implicit operator SerializableValue(int value)
    {
        var v = new SerializableValue();
        v.type = Type.Int;
        v.valueStr = value.ToString();
        return v;
    }

    public static implicit operator SerializableValue(string value)
    {
        var v = new SerializableValue();
        v.type = Type.String;
        v.valueStr = value;
        return v;
    }

    
    public static implicit operator SerializableValue(uint value)
    {
        var v = new SerializableValue();
        v.type = Type.Uint;
        v.valueStr = value.ToString();
        return v;
    }


    public static implicit operator SerializableValue(Color value)
    {
        var v = new SerializableValue();
        v.type = Type.Color;
        // Stored as the Color.ToString text, which String2Color reads back.
        v.valueStr = value.ToString();
        return v;
    }



    #endregion

    #region 转化值到XXX

    public static implicit operator float(SerializableValue value)
    {
        if (string.IsNullOrEmpty(value.valueStr))
        {
            return 0;
        }
        else
        {
            // Non-empty text that is not a number makes Parse throw FormatException.
            return float.Parse(value.valueStr);
        }
    }

    public static implicit operator int(SerializableValue value)
    {
        if (string.IsNullOrEmpty(value.valueStr))
        {
            return 0;
        }
        else
        {
            return int.Parse(value.valueStr);
        }
    }

    public static implicit operator string(SerializableValue value)
    {
        return value.valueStr;
    }

    public static implicit operator Color(SerializableValue value)
    {
        var colorString = value.valueStr;
        // Text that String2Color cannot parse yields opaque white instead of an exception.
        try
        {
            return String2Color(colorString);
        }
        catch
        {
            Color clr = Color.white;
            value.valueStr = clr.ToString();
            return clr;
        }
    }

    public static implicit operator uint(SerializableValue value)
    {
        if (string.IsNullOrEmpty(value.valueStr))
        {
            return 0;
        }
        else
        {
            return uint.Parse(value.valueStr);

        }
    }



    /// <summary>
    /// 解析字符串RGBA颜色值
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    static Color String2Color(string str)
    {
        // Removes every character other than digits, '.' and ','. For example, "RGBA(0.500, 0.250,
        // 0.000, 1.000)" becomes "0.500,0.250,0.000,1.000" and parses to those four channels.
        string pattern = @"[^0.123456789,]";
        str = Regex.Replace(str, pattern, string.Empty);

        string[] result = str.Split(new char[] { ',' });
        float r = 1;
        float g = 0;
        float b = 0;
        float a = 1;

        // With fewer than three parts, the index access throws IndexOutOfRangeException, which
        // both callers catch.
        r = float.Parse(result[0]);
        g = float.Parse(result[1]);
        b = float.Parse(result[2]);

        // Alpha stays 1 unless a fourth part is present.
        if (result.Length == 4)
        {
            a = float.Parse(result[3]);
        }

        return new Color(r, g, b, a);
    }
    #endregion

    /// <summary>
    /// Example: the text "1.5" switched to Int fails int.TryParse and becomes "0", while switched
    /// to Float it is kept. String leaves the text as it is.
    /// </summary>
    internal void SetType(Type newType)
    {
        type = newType;
        switch (type)
        {
            case Type.Int:
                {
                    int parsed;
                    if (!int.TryParse(valueStr, out parsed))
                    {
                        valueStr = "0";
                    }
                }
                break;
            case Type.Float:
                {
                    float parsed;
                    if (!float.TryParse(valueStr, out parsed))
                    {
                        valueStr = "0";
                    }
                }
                break;
            case Type.Uint:
                {
                    uint parsed;
                    if (!uint.TryParse(valueStr, out parsed))
                    {
                        valueStr = "0";
                    }
                }
                break;
            case Type.Color:
                try
                {
                    // The result is discarded; the call only tests whether the text parses as a
                    // color.
                    String2Color(valueStr);
                }
                catch
                {
                    Color clr = Color.white;
                    valueStr = clr.ToString();
                }

                break;
            case Type.String:
            default:
                break;
        }
    }
}
