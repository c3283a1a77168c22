/*
 * CreateProperty picks a GaldaNix row by exact type match, binds it to the member through Bind,
 * and sets its title. Bind wraps the object-based getter and setter in typed delegates on
 * Property<T>.
 */
using System;
using UnityEngine;

/// <summary>
/// 按字段的类型给标了 DynamicPropertyAttribute 的成员生成属性面板上的一行.
/// </summary>
public static class PropertiesListor
{
    /// <summary>
    /// type 是成员的类型; getter/setter 读写成员的值. 不支持的类型得到一行说明, 不能编辑.
    /// </summary>
    public static Property CreateProperty(Type type, DynamicPropertyAttribute info, Func<object> getter, Action<object> setter)
    {
        Property property;
        if (type == typeof(Vector3))
            property = Bind(new GaldaNix_3DPosition(), getter, setter);
        else if (type == typeof(Vector2))
            property = Bind(new GaldaNix_Vector2(), getter, setter);
        else if (type == typeof(float))
            property = Bind(new GaldaNix_float(), getter, setter);
        else if (type == typeof(bool))
            property = Bind(new GaldaNix_bool(), getter, setter);
        else if (type == typeof(string))
            property = Bind(new GaldaNix_Text(), getter, setter);
        else if (type == typeof(Color))
            property = Bind(new GaldaNix_Color(), getter, setter);
        else
        {
            // Returns here so this explanatory title is not replaced by info.title below.
            property = new GaldaNix_Title { FieldName = $"{info.title} ({type.Name} 类型不能编辑)" };
            return property;
        }
        property.FieldName = info.title;
        return property;
    }

    static Property<T> Bind<T>(Property<T> property, Func<object> getter, Action<object> setter)
    {
        // This is an unboxing cast: the getter must return exactly T, for example a float, or
        // reading throws InvalidCastException.
        property.Get = () => (T)getter();
        property.Set = v => setter(v);
        return property;
    }
}
