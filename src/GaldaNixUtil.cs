/*
 * Builds IProperty entries by reflection from a type's public fields and properties, keeping only
 * members marked with GaldaNixVisibleAttribute. Fields come before properties in the result. Each
 * entry is labelled with the attribute's title, or the member name if the title is empty, and
 * every entry is created as a GaldaNix_Text.
 */
using System;
using System.Reflection;
using System.Collections.Generic;

public static class GaldaNixUtil
{
    private static Type type_GaldaNixVisibleAttribute = typeof(GaldaNixVisibleAttribute);

    public static IProperty[] GetProperties<T>(T input) where T : ClipRange
    {
        // Uses the compile-time T, so members declared only on a more derived runtime type are not
        // found; the object overload uses the runtime type instead.
        var type = typeof(T);
        return GetProperties(input, type);
    }

    public static IProperty[] GetProperties(object input)
    {
        var type = input.GetType();
        return GetProperties(input, type);
    }

    public static IProperty[] GetProperties(object input, Type t)
    {
        List<IProperty> list = new List<IProperty>();

        var fields = t.GetFields();
        var properties = t.GetProperties();

        foreach (var f in fields)
        {
            AddTo(f, list, input);
        }
        foreach (var f in properties)
        {
            AddTo(f, list, input);
        }
        return list.ToArray();
    }

    private static void AddTo(MemberInfo member, List<IProperty> lst, object caller)
    {
        // Attributes are looked up without inheritance, and only the first match is used.
        var attributes = member.GetCustomAttributes(type_GaldaNixVisibleAttribute, false);
        if (attributes != null && attributes.Length > 0)
        {
            var attribute = attributes[0] as GaldaNixVisibleAttribute;
            if(attribute != null)
            {
                Property prop = CreateCustomProperty(member,caller);
                if (string.IsNullOrEmpty(attribute.title))
                    prop.FieldName = member.Name;
                else
                    prop.FieldName = attribute.title;
                lst.Add(prop);
            }
        }
    }

    private static Property CreateCustomProperty(MemberInfo member,object caller)
    {
           return new GaldaNix_Text();
    }
}

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class GaldaNixVisibleAttribute : Attribute 
{ 
    public string title;
}
