/*
 * Holds named material values taken from Assimp in a form Unity code can read back through
 * implicit conversions. MaterialProperty pairs a name and a PropertyType with a
 * MaterialPropertyValue, which boxes a Color4D, a float or a texture index in a single object
 * field. A value is read by converting it to the wanted Unity type, and each conversion checks or
 * casts the boxed type, so the caller must pick the one that matches how the value was built.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using UnityEngine;

namespace Talbevik.Graphic3D.IntermediateData
{
    public delegate Texture TextureQueryOperate(int index);

    public enum PropertyType
    {
        Unset = -1,
        None = 0,
        Buffer = 1,
        Color = 2,
        Float = 3,
        Int = 4,
        Matrix = 5,
        Texture = 6,
        TextureIndex = 7,
        Vector = 8,
        Features = 9
    }


    public class MaterialProperty
    {
        public static TextureQueryOperate TextureQuery;

        public PropertyType propertyType;
        public string propertyName;
        public MaterialPropertyValue value;

        /// <summary>
        /// Only the name is copied from the Assimp property, and value stays null. The type is
        /// mapped only for properties not bound to a texture; texture-bound ones keep the field
        /// default, PropertyType.None.
        /// </summary>
        public MaterialProperty(Assimp.MaterialProperty property)
        {
            propertyName = property.Name;
            if (property.TextureType == Assimp.TextureType.None)
                propertyType = GetType(property.PropertyType);
        }

        public MaterialProperty(string v, Assimp.Color4D color)
        {
            propertyType = PropertyType.Color;
            propertyName = v;
            value = new MaterialPropertyValue(color);
        }

        public MaterialProperty(string v, float value)
        {
            propertyType = PropertyType.Float;
            propertyName = v;
            this.value = new MaterialPropertyValue(value);
        }


        /// <summary>
        /// Typed as TextureIndex because the value holds only the slot's texture index, not the
        /// slot itself.
        /// </summary>
        public MaterialProperty(string v, Assimp.TextureSlot texture)
        {
            propertyType = PropertyType.TextureIndex;
            propertyName = v;
            value = new MaterialPropertyValue(texture);
        }

        /// <summary>
        /// Double narrows to Float, String maps to Features, and any Assimp type not listed falls
        /// back to Int.
        /// </summary>
        PropertyType GetType(Assimp.PropertyType propertyType)
        {
            switch (propertyType)
            {
                case Assimp.PropertyType.Float:
                    return PropertyType.Float;
                case Assimp.PropertyType.Double:
                    return PropertyType.Float;
                case Assimp.PropertyType.String:
                    return PropertyType.Features;
                case Assimp.PropertyType.Integer:
                    return PropertyType.Int;
                case Assimp.PropertyType.Buffer:
                    return PropertyType.Buffer;
                default:
                    return PropertyType.Int;
            }
        }
        public override string ToString()
        {
            return $"{propertyName}:{value.ToString()}, {propertyType}";
        }
    }

    public sealed class MaterialPropertyValue
    {
        object value;

        public MaterialPropertyValue(Assimp.Color4D color)
        {
            value = color;
        }

        public MaterialPropertyValue(float value)
        {
            this.value = value;
        }

        public MaterialPropertyValue(Assimp.TextureSlot texture)
        {
            value = texture.TextureIndex;
        }

        /// <summary>
        /// Uses as, so it returns null when the boxed value is not a T; the class constraint means
        /// value types can't be read this way.
        /// </summary>
        internal T Convert<T>() where T : class
        {
            return value as T;
        }

        Texture GetTexture()
        {
            MemoryStream stream = new MemoryStream((byte[])value);
            Image image = Image.FromStream(stream);
            image.Save(stream, ImageFormat.Png);
            var data = stream.ToArray();
            var result = new Texture2D(1, 1);
            result.LoadImage(data);
            return result;
        }

        /// <summary>
        /// Only a boxed float passes; a boxed int or double throws instead of being converted.
        /// </summary>
        float GetFloatValue()
        {
            if (value is float)
                return (float)value;
            throw new Exception("Value not int type");
        }

        /// <summary>
        /// A three-element array gives w = 0, and four or more elements use the first four. Fewer
        /// than three reach the IndexOutOfRange catch and are rethrown with a message, while a
        /// value that is not a float[] throws an InvalidCastException that is not caught here.
        /// </summary>
        Vector4 GetVector()
        {
            try
            {
                var f = (float[])value;
                if (f.Length == 3)
                {
                    return new Vector4
                    {
                        x = f[0],
                        y = f[1],
                        z = f[2]
                    };
                }
                else
                {
                    return new Vector4
                    {
                        x = f[0],
                        y = f[1],
                        z = f[2],
                        w = f[3]
                    };
                }
            }
            catch (IndexOutOfRangeException)
            {
                throw new Exception("数据不充足, 无法转换为Vector4");
            }
        }


        int GetIntValue()
        {
            if (value is int)
                return (int)value;
            throw new Exception("Value not int type");
        }

        UnityEngine.Color GetColor()
        {
            var a = (Assimp.Color4D)value;
            return new UnityEngine.Color(a.R, a.G, a.B, a.A);
        }
        public override string ToString()
        {
            return value.ToString();
        }

        public static implicit  operator Vector4(MaterialPropertyValue value)
        {
            return value.GetVector();
        }

        public static implicit operator int(MaterialPropertyValue value)
        {
            return value.GetIntValue();
        }

        public static implicit operator Texture(MaterialPropertyValue value)
        {
            return value.GetTexture();
        }

        public static implicit operator float(MaterialPropertyValue value)
        {
            return value.GetFloatValue();
        }

        /// <summary>
        /// Unlike the other conversions, this one never throws on a type mismatch: any value that
        /// is not a Color4D reads as white.
        /// </summary>
        public static implicit operator UnityEngine.Color(MaterialPropertyValue value)
        {
            if (value.value is Assimp.Color4D)
                return value.GetColor();
            return UnityEngine.Color.white;
        }
    }
}
