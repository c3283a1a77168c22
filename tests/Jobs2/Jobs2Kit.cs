using System;
using System.Linq;
using System.Reflection;
using Vision.MovieDirector;

// What Editor.Main does before the editor's parts run, and a way to call their internal members.
static class Jobs2Kit
{
    public static object Call(Type t, string name, object target, params object[] args)
    {
        var all = BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        return t.GetMethods(all).First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(target, args);
    }

    public static object Get(Type t, string name, object target = null)
    {
        return t.GetField(name, BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
    }

    public static void Set(Type t, string name, object target, object value)
    {
        t.GetField(name, BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    public static Type Type(string name) => typeof(Player).Assembly.GetType(name, true);

    // Editor.Main's ProjectPrepare: the player's first use needs the particle manager.
    public static void PrepareProject()
    {
        Call(typeof(Editor), "ProjectPrepare", null);
    }

    // The editor's data asset (Resources "Data/Data"), the one all tests share (EditorAssets), here with no sprites.
    public static void PutEditorData()
    {
        EditorAssets.Put();
        var data = UnityEngine.Resources.Load("Data/Data");
        var sprites = typeof(Vision.Config.EditorConfig).GetField("GlobalSpriteMap", BindingFlags.Instance | BindingFlags.NonPublic);
        if (sprites.GetValue(data) == null) sprites.SetValue(data, Array.CreateInstance(sprites.FieldType.GetElementType(), 0));
    }

    public static void InitCache() => Call(typeof(Editor.CacheMgr), "Init", null);

    public static void ClearCache() => Call(typeof(Editor.CacheMgr), "Clear", null);
}
