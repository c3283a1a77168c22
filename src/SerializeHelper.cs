/*
 * Deep-copies objects by writing them to JSON with LitJson and reading the text back as a new T,
 * so the copy holds only what LitJson serialises.
 */
using System.Reflection;
using LitJson;
public static class SerializeHelper
{
    public static T To<T>(this JsonData root, object rigin) where T:new()
    {
        T t1 = new T();
        var type = typeof(T);
        type.GetFields(BindingFlags.Public);
        type.GetProperties(BindingFlags.Public);
        return t1;
    }

    public static T SerializeClone<T>(this T origin) where T : new()
    {
        // A null origin gives default(T), which is null for reference types.
        if (origin == null)
        {
            return default(T);
        }
        else
        {
            return JsonMapper.ToObject<T>(JsonMapper.ToJson(origin));
        }
    }

    public static bool SerializeClone<T>(this T origin,out T obj) where T : new()
    {
        try
        {
            obj = SerializeClone<T>(origin);
            return true;
        }
        catch 
        {
            obj = default(T);
            return false;
        }
    }

}
