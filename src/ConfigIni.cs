/*
 * ConfigIni is the base for INI-backed settings. It holds an IniFile, a Section name and helpers
 * that forward reads and writes to that file, scoped to Section. A subclass sets fileName, Section
 * and config in its constructor and implements Save and Restore. The static delegates turn stored
 * strings into typed values. EditorConfigIni reads keys by ref straight into the static fields of
 * EditorConfig and writes them back from the same fields.
 */
using TalbevikCor;
using System;
using UnityEngine;

public abstract class ConfigIni
{
    /// <summary>
    /// Null until a subclass assigns it, and every helper dereferences it, so a subclass must
    /// create it in its constructor before any Read or Write.
    /// </summary>
    protected IniFile config;
    public abstract void Save();
    public abstract void Restore();

    public string fileName { get; set; }
    protected string Section { get; set; }

    /// <summary>
    /// Forwards to IniFile.Read with the current Section. Because obj is passed by ref, IniFile can
    /// assign the caller's field directly, and converter turns the stored string into T.
    /// </summary>
    protected virtual void Read<T>(string Key, ref T obj, Func<string, T> converter)
    {
        config.Read(Key, ref obj, converter, Section);
    }
    protected virtual void Write(string Key, object Value)
    {
        config.Write(Key, Value, Section);
    }
    /// <summary>
    /// Same call as Write but public, so code outside the hierarchy can store a key in this
    /// section.
    /// </summary>
    public void WriteZ(string key, object value)
    {
        config.Write(key, value, Section);
    }
    /// <summary>
    /// Returns the raw stored string for key in Section, with no conversion.
    /// </summary>
    public string Read(string key) {
        return config.Read(key,Section);
    }
    /// <summary>
    /// float.Parse, int.Parse and bool.Parse throw FormatException on text they cannot parse, so
    /// the converter chosen must match the field's type.
    /// </summary>
    protected static Func<string, float> flbs = float.Parse;
    protected static Func<string, int> intbs = str => int.Parse(str);
    protected static Func<string, bool> boolbs = str => bool.Parse(str);
    protected static Func<string, Vector2> v2bs = TalbevikCor.Unity.Common.MonoHelper.ParseToVector2;
    /// <summary>
    /// Identity converter for keys that hold plain strings.
    /// </summary>
    protected static Func<string, string> strbs = str => str;
}


[Obsolete("only use in vision3d", true)]

public class EditorConfig
{
    public static float CV_AlignViewDistance = 5;


    /// <summary>
    /// The editor area is the screen minus the four viewport margins. With the defaults on a
    /// 1920x1080 screen, the width is 1920 - 200 - 300 = 1420 and the height is 1080 - 88 - 26 =
    /// 966.
    /// </summary>
    public static float EditorWindow_Width => Screen.width - MC_Viewport_left - MC_Viewport_right;
    public static float EditorWindow_Height => Screen.height - MC_Viewport_top - MC_Viewport_down;

    public static int MC_Viewport_left = 200;
    public static int MC_Viewport_right = 300;
    public static int MC_Viewport_top = 88;
    public static int MC_Viewport_down = 26;
    public static float MC_Drag_SlideSpeed = 300f / 1000f;

    public static float ImageDefaultWidth = 400;
    public static float ImageDefaultHeight = 300;
    public static float ImageMaxWidth = 19200;
    public static float ImageMaxHeight = 10800;
    public static float IamgeMinWidth = 10f;
    public static float IamgeMinHeight = 10f;
};

[Obsolete]
public class EditorConfigIni : ConfigIni
{
    /// <summary>
    /// fileName and Section are set before the IniFile is built, because the file is created from
    /// fileName and every later call is scoped to Section.
    /// </summary>
    public EditorConfigIni()
    {
        fileName = "Profiles/EditorConfig.ini";
        Section = "Editor Config";
        config = new IniFile(fileName);
    }
    public override void Restore()
    {
        // Each value is read by ref into the matching static field of EditorConfig, so Restore
        // changes the values all readers of EditorConfig see. Integer fields use intbs and the
        // rest use flbs.
        config.Read("MC_Drag_SlideSpeed", ref EditorConfig.MC_Drag_SlideSpeed, flbs, Section);
        config.Read("MC_Viewport_left", ref EditorConfig.MC_Viewport_left, intbs, Section);
        config.Read("MC_Viewport_right", ref EditorConfig.MC_Viewport_right, intbs, Section);
        config.Read("MC_Viewport_top", ref EditorConfig.MC_Viewport_top, intbs, Section);
        config.Read("MC_Viewport_down", ref EditorConfig.MC_Viewport_down, intbs, Section);

        config.Read("ImageDefaultWidth", ref EditorConfig.ImageDefaultWidth, flbs, Section);
        config.Read("ImageDefaultHeight", ref EditorConfig.ImageDefaultHeight, flbs, Section);
        config.Read("ImageMaxWidth", ref EditorConfig.ImageMaxWidth, flbs, Section);
        config.Read("ImageMaxHeight", ref EditorConfig.ImageMaxHeight, flbs, Section);
        config.Read("IamgeMinWidth", ref EditorConfig.IamgeMinWidth, flbs, Section);
        config.Read("IamgeMinHeight", ref EditorConfig.IamgeMinHeight, flbs, Section);
    }
    public override void Save()
    {
        // Writes the same eleven keys, spelled exactly as Restore reads them, from the same static
        // fields, so the two methods stay symmetric.
        config.Write("MC_Drag_SlideSpeed", EditorConfig.MC_Drag_SlideSpeed, Section);
        config.Write("MC_Viewport_left", EditorConfig.MC_Viewport_left, Section);
        config.Write("MC_Viewport_right", EditorConfig.MC_Viewport_right, Section);
        config.Write("MC_Viewport_top", EditorConfig.MC_Viewport_top, Section);
        config.Write("MC_Viewport_down", EditorConfig.MC_Viewport_down, Section); 
        config.Write("ImageDefaultWidth", EditorConfig.ImageDefaultWidth, Section);
        config.Write("ImageDefaultHeight", EditorConfig.ImageDefaultHeight, Section);
        config.Write("ImageMaxWidth", EditorConfig.ImageMaxWidth, Section);
        config.Write("ImageMaxHeight", EditorConfig.ImageMaxHeight, Section);
        config.Write("IamgeMinWidth", EditorConfig.IamgeMinWidth, Section);
        config.Write("IamgeMinHeight", EditorConfig.IamgeMinHeight, Section);
    }
}
