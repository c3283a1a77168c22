/*
 * Describes shader properties as data: each ShaderProfileProperty pairs a name and a type with a
 * default value stored as strings. ShaderProfilePropertyValue writes colours, vectors, ranges,
 * floats and textures into string args and parses them back with a To method. The reader must pick
 * the To method that matches how the value was written.
 */
using System;
using UnityEngine;

public class ShaderProfile
{
    public ShaderProfileProperty[] properties;
}
[Serializable]
public class ShaderProfileProperty
{
    public ShaderProfilePropertyType Type;
    public string PropertyName;
    public ShaderProfilePropertyValue DefaultValue;
}
[Serializable]
public class ShaderProfilePropertyValue
{
    public string[] args;
    public ShaderProfilePropertyValue(Vector4 vector)
    {
        // Vector4 and Color store four entries in x, y, z, w or r, g, b, a order, Vector2 stores
        // two, a float one, and a texture only its name.
        args = new string[] {vector.x.ToString(),
        vector.y.ToString(),
        vector.z.ToString(),
        vector.w.ToString()};
    }
    public ShaderProfilePropertyValue(Color color)
    {
        args = new string[] { color.r.ToString(), color.g.ToString(), color.b.ToString(), color.a.ToString() };
    }
    public ShaderProfilePropertyValue(float v)
    {
        args = new string[] { v.ToString()};
    }
    public ShaderProfilePropertyValue(Vector2 vector)
    {
        args = new string[] { vector.x.ToString(), vector.y.ToString() };
    }
    public ShaderProfilePropertyValue(Texture texture)
    {
        // A null texture still stores one null entry, so isWorkable sees one argument.
        args = new string[] { texture?.name };
    }
    private bool isWorkable()
    {
        return args != null && args.Length > 0;
    }
    /// <summary>
    /// Needs at least four entries. A value built from a float or Vector2 throws
    /// IndexOutOfRangeException here, and a texture name fails to parse.
    /// </summary>
    public Color ToColor()
    {
        var r = float.Parse(args[0]);
        var g = float.Parse(args[1]);
        var b = float.Parse(args[2]);
        var a = float.Parse(args[3]);

        return new Color(r, g, b, a);
    }
    public Vector4 ToVector()
    {
        var r = float.Parse(args[0]);
        var g = float.Parse(args[1]);
        var b = float.Parse(args[2]);
        var a = float.Parse(args[3]);
        
        return new Vector4(r, g, b, a);
    }
    /// <summary>
    /// Reads only the first two entries, so it also accepts a value written from a Vector4 or Color
    /// and takes its first two components.
    /// </summary>
    public Vector2 ToRange()
    {
        var r = float.Parse(args[0]);
        var g = float.Parse(args[1]);
        return new Vector2(r, g);
    }
    public float ToFloat()
    {
        // Only ToFloat guards against missing args, and it returns 0 when args is null or empty.
        if (isWorkable())
        {
            return float.Parse(args[0]);
        }
        else
        {
            return 0f;
        }
    }
}
