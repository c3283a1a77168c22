/*
 * A JSON-serialized settings file named by configName that holds a subtitle position, anchor,
 * advanced flag and text style; constructing one registers it in Editor.cache.Root. StaticCheck
 * returns if the cache already has one; otherwise it deserializes the file under the cache root
 * path or builds a new default. Flush captures the live subtitle text material as the style before
 * the base class saves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using Vision.MovieDirector;

// srt 设置文件
public class VisionFileSrtSetting : VisionFileJsonSerialized
{
    [IgnoreAttribute]
    [NonSerialized] private const string configName = "srt.setting";

    public float PositionY;
    public int Anchor;
    public bool isAdvance = true;
    public VisionTextStyleData TMProStyle;

    public VisionFileSrtSetting()
    {
        Name = configName;
        Editor.cache.Root.Add(this);
    }

    public override bool MarkAsDirty { get; }

    // When Json Analyze Completed, This method will get runed
    protected override void onReadFromJson(string json)
    {
    }

    // 监测自己的依赖(property1. 会自动把依赖的文件导出 ; property2. 会保证依赖文件在创建的时候更先被创建)
    public override List<string> ListDependence()
    {
        return new List<string>();
    }

    internal static void StaticCheck()
    {
        if (Editor.cache.GetFirst<VisionFileSrtSetting>() != null)
        {
            return;
        }

        string path = System.IO.Path.Combine(Editor.cache.Root.Path, configName);
        if (File.Exists(path))
        {
            // The result is not stored in this method.
            VisionHelper.ToObject<VisionFileSrtSetting>(File.ReadAllText(path));
        }
        else
        {
            new VisionFileSrtSetting();
        }
    }

    internal void SetTMProPreset(ResourceContentFontPreset reference)
    {
        // The style is built from the preset's origin material rather than from a live text
        // component.
        TMProStyle = new VisionTextStyleData(reference.originMaterial);
    }

    public override void Flush(WorkCache.SaveWorkCacheAsync saveWorkCacheAsync = null)
    {
        // If any link to the subtitle material is missing, the previously stored style is kept and
        // saved unchanged.
        var mat = SubtitlePlayer.singleton?.TMPRo?.GetTxtComponent()?.fontMaterial;
        if (mat)
        {
            TMProStyle = new VisionTextStyleData(mat);
        }

        base.Flush(saveWorkCacheAsync);
    }
}
