/*
 * Describes one material setting as a field name, a kind and a ShaderValue, and serializes it
 * through LitJson. ShaderValue holds a color, texture info, or a float or string, and converts
 * implicitly to and from those types. Its ToString text is the serialized form, and its string
 * constructor parses that text back, telling the cases apart by prefix and suffix.
 */
using LitJson;
using UnityEngine;

public enum ShaderPropertyType
{
    Unknow,
    Keyword,
    Float,
    Color,
    Texture,
}
public class ShaderProperty
{
    public sealed class ShaderValue
    {
        Color m_Color;
        object objValue;
        TexInfo texInfo;
        bool isColor;

        public override string ToString()
        {
            if (texInfo != null)
            {
                // Texture info is wrapped in "AA" markers with its four parts joined by '|'; the
                // constructor below splits on the same bar.
                return $"AA{texInfo.TexID}|{texInfo.Offset}|{texInfo.Tilling}|{texInfo.Speed}AA";
            }
            else
            {
                if(isColor)
                {
                    return m_Color.ToString();
                }
                else
                {
                    return objValue.ToString();
                }
            }
        }
        public ShaderValue() { }
        public ShaderValue(string value)
        {
            // Matches Unity's Color text such as "RGBA(1.000, 0.000, 0.000, 1.000)": p is 4, the
            // substring drops the prefix and the closing bracket, and the four comma-separated
            // parts become r, g, b and a.
            if (value.StartsWith("RGB") && value.EndsWith(")"))
            {
                int p = value.IndexOf('(');
                var array = value.Substring(p + 1, value.Length - 2 - p).Split(',');
                var r = float.Parse(array[0].Trim());
                var g = float.Parse(array[1].Trim());
                var b = float.Parse(array[2].Trim());
                var a = float.Parse(array[3].Trim());
                m_Color = new Color(r, g, b, a);
                isColor = true;
            }
            else if (value.StartsWith("AA") && value.EndsWith("AA"))
            {
                // Substring(2, Length - 4) drops both markers, leaving id, offset, tilling and
                // speed in that order.
                var arr = value.Substring(2, value.Length - 4).Split('|');
                var texTex = arr[0];
                var texOffset = VisionHelper.ParseToVector2(arr[1]);
                var texTilling = VisionHelper.ParseToVector2(arr[2]);
                var texSpeed = VisionHelper.ParseToVector2(arr[3]);
                texInfo = new TexInfo()
                {
                    TexID = texTex,
                    Offset = texOffset,
                    Speed = texSpeed,
                    Tilling = texTilling
                };
            }
            else
            {
                // Anything else becomes a float when it parses as one and otherwise stays a
                // string, so a texture id such as "123" comes back as a float after a round trip.
                if (float.TryParse(value, out float fv))
                {
                    objValue = fv;
                }
                else
                {
                    objValue = value;
                }
            }
        }
        public static implicit operator Color(ShaderValue v)
        {
            if (v == null)
            {
                return new Color();
            }
            else
            {
                if (v.isColor)
                {
                    return v.m_Color;
                }
                else
                {
                    // Non-color values convert to an all-zero Color.
                    return new Color();
                }
            }
        }
        public static implicit operator string(ShaderValue v)
        {
            if (v == null)
            {
                return null;
            }
            if (v.isColor)
            {
                return v.m_Color.ToString();
            }
            else
            {
                return v.ToString();
            }
        }
        public static implicit operator float(ShaderValue v)
        {
            if (v == null)
            {
                return 0;
            }
            if (v.isColor)
            {
                return 0;
            }
            else
            {
                // Unboxes objValue, so this succeeds only when it holds a float.
                return (float)v.objValue;
            }
        }
        public static implicit operator ShaderValue(Color c)
        {
            return new ShaderValue() { m_Color = c, isColor = true };
        }
        public static implicit operator ShaderValue(float value)
        {
            return new ShaderValue() { objValue = value };
        }
        public static implicit operator ShaderValue(string value)
        {
            return new ShaderValue() { objValue = value };
        }
        public static implicit operator ShaderValue(Texture value)
        {
            // Textures are never stored: this logs an error and yields null, so the Texture
            // constructor below leaves Value null.
            Debug.LogError("Should replace tex to texId");
            return null;
        }
        public static implicit operator ShaderValue(TexInfo info)
        {
            return new ShaderValue() { texInfo = info };
        }
        public static explicit operator TexInfo(ShaderValue v)
        {
            return v.texInfo;
        }
    }
    public class TexInfo
    {
        public string TexID;
        public Vector2 Offset;
        public Vector2 Tilling;
        public Vector2 Speed;
    }

    public string FieldName;
    public ShaderPropertyType Type;
    public ShaderValue Value;

    public ShaderProperty() { }
    public ShaderProperty(string keyword)
    {
        // The keyword is both the name and the value, stored as a plain string.
        Value = FieldName = keyword;
        Type = ShaderPropertyType.Keyword;
    }
    public ShaderProperty(string name, Color color)
    {
        FieldName = name;
        Type = ShaderPropertyType.Color;
        Value = color;
    }
    public ShaderProperty(string name, float value)
    {
        Value = value;
        FieldName = name;
        Type = ShaderPropertyType.Float;
    }
    public ShaderProperty(string name, Texture value)
    {
        Value = value;
        FieldName = name;
        Type = ShaderPropertyType.Texture;
    }
    public ShaderProperty(string name,string texid)
    {
        // The id is kept as a plain string, not as TexInfo, so ToString writes it without markers.
        Value = texid;
        FieldName = name;
        Type = ShaderPropertyType.Texture;
    }

    static private LitJson.ImporterFunc<string, ShaderValue> StyleDataImporter;
    static private LitJson.ExporterFunc<ShaderValue> StyleDataExporter;
    /// <summary>
    /// Registration happens when ShaderProperty is first used; using only the nested ShaderValue
    /// does not run this, and LitJson then has no hook for it.
    /// </summary>
    static ShaderProperty()
    {
        StyleDataImporter = Importer;
        StyleDataExporter = Exporter;
        JsonMapper.RegisterImporter<string, ShaderValue>(StyleDataImporter);
        JsonMapper.RegisterExporter<ShaderValue>(StyleDataExporter);
    }
    /// <summary>
    /// The exporter writes ToString's text and the importer feeds it back to the string
    /// constructor, e.g. 0.5 is written as "0.5" and read back as a float.
    /// </summary>
    static void Exporter(ShaderValue value, LitJson.JsonWriter writer)
    {
        writer.Write(value.ToString());
    }
    static ShaderValue Importer(string json)
    {
        return new ShaderValue(json);
    }

    public override string ToString()
    {
        switch (Type)
        {
            case ShaderPropertyType.Float:
                return $"{FieldName} = {Value}";
            case ShaderPropertyType.Color:
                return $"{FieldName} = {Value}";
            case ShaderPropertyType.Texture:
                return $"{FieldName} = {Value}";
            case ShaderPropertyType.Keyword:
                // Keywords have no value to show, only the name.
                return $"Featture : {FieldName}";
            default:
            case ShaderPropertyType.Unknow:
                return $"Unknow:{FieldName} = {Value}";
        }
    }
}
