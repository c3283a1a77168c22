/*
 * Defines the project-wide settings stored as project.json: capture settings, global lighting, a
 * copy of the render settings and background music options. MDProjectJsonFile holds one MDProject
 * and registers itself as the editor's current project file when it is constructed. Flush first
 * calls SaveFlush, which pulls the live capture length, main light and render settings into the
 * model, and then writes JSON to Path. ReadFile loads JSON from the given name or from the cache
 * root. If neither exists, it writes a fresh default project. LocalizedRenderSetting copies the
 * RenderSettings values into a plain struct that can be serialized.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Vision.MovieDirector;

public class MDP_Config
{
    /// <summary>
    /// These are the field defaults. The MDProject constructor raises maxCaptureLength to 30, and
    /// SaveFlush later overwrites it.
    /// </summary>
    public int AspectRatioWidth = 16;
    public int AspectRatioHeight = 9;

    public int Width = 1920;
    public int Height = 1080;
    public int maxCaptureLength = 10;

}
public class MDProject
{
    public MDP_Config Config;
    public LightingData GlobalLighting;
    public LocalizedRenderSetting Environment;
    public List<BackgroundMusicClip> bgmAudios = new List<BackgroundMusicClip>();
    /// <summary>
    /// The volume has no range check here or in SetBackGroundMusicVolume; whatever is passed in is
    /// stored.
    /// </summary>
    public float bgmVolume = 0.5f;
    public bool bgmLoop = true;
    public float bgmFadeIn = 1f;
    public float bgmFadeOut = 1f;
    public MDProject()
    {
        // The aspect values match the field defaults. Width and Height stay at 1920×1080. Only
        // maxCaptureLength differs, at 30 instead of 10.
        Config = new MDP_Config()
        {
            AspectRatioHeight = 9,
            AspectRatioWidth = 16,
            maxCaptureLength = 30
        };
        GlobalLighting = new LightingData();
        // The environment is taken from whatever RenderSettings are active when the project object
        // is built.
        Environment = LocalizedRenderSetting.ReadFromCurrentRenderSetting();
    }

    internal void SaveFlush()
    {
        Config.maxCaptureLength = Player.CaptureMaxLength;
        // Reading Light may run Init and create the sun. That needs the root-tagged object,
        // because Light returns null without it.
        var light = MD_GlobalLighting.Light.MainLight;
        GlobalLighting.light = LightData.FromLight(light);
        GlobalLighting.transform = TransformData.FromTransform(light.transform);
        Environment = LocalizedRenderSetting.ReadFromCurrentRenderSetting();
    }

    internal void SetBackGroundMusicVolume(float volume)
    {
        bgmVolume = volume;
    }

    internal float GetBackGroundMusicVolume()
    {
        return bgmVolume;
    }

    internal void SetLoopBgm(bool value)
    {
        bgmLoop = value;
    }

    internal void SetFadeOut(float t)
    {
        bgmFadeOut = t;
    }

    public void AddBgm(BackgroundMusicClip clip)
    {
        bgmAudios.Add(clip);
    }

    public void RemoveBgm(BackgroundMusicClip clip)
    {
        bgmAudios.Remove(clip);
    }

    internal void SetFadeIn(float t)
    {
        bgmFadeIn = t;
    }

    public void ClearAllBgm()
    {
        bgmAudios.Clear();
    }
}
/// <summary>
/// A sound clip with an added display name for background music.
/// </summary>
public class BackgroundMusicClip : SoundClip
{
    public string bgmName { get; set; }
}
/// <summary>
/// A struct, so each read of the current render settings produces an independent value copy.
/// </summary>
public struct LocalizedRenderSetting
{
    public float haloStrength;
    public int defaultReflectionResolution;
    public UnityEngine.Rendering.DefaultReflectionMode defaultReflectionMode;
    public int reflectionBounces;
    public float reflectionIntensity;
    public Color subtractiveShadowColor;
    public float flareStrength;
    public Color ambientLight;
    public Color ambientGroundColor;
    public Color ambientEquatorColor;
    public Color ambientSkyColor;
    public UnityEngine.Rendering.AmbientMode ambientMode;
    public float fogDensity;
    public Color fogColor;
    public FogMode fogMode;
    public float fogEndDistance;
    public float fogStartDistance;
    public bool fog;
    public float ambientIntensity;
    public float flareFadeSpeed;

    public static LocalizedRenderSetting ReadFromCurrentRenderSetting()
    {
        return new LocalizedRenderSetting()
        {
            haloStrength = RenderSettings.haloStrength,
            defaultReflectionResolution = RenderSettings.defaultReflectionResolution,
            defaultReflectionMode = RenderSettings.defaultReflectionMode,
            reflectionBounces = RenderSettings.reflectionBounces,
            reflectionIntensity = RenderSettings.reflectionIntensity,
            subtractiveShadowColor = RenderSettings.subtractiveShadowColor,
            flareStrength = RenderSettings.flareStrength,
            ambientLight = RenderSettings.ambientLight,
            ambientGroundColor = RenderSettings.ambientGroundColor,
            ambientEquatorColor = RenderSettings.ambientEquatorColor,
            ambientSkyColor = RenderSettings.ambientSkyColor,
            ambientMode = RenderSettings.ambientMode,
            fogDensity = RenderSettings.fogDensity,
            fogColor = RenderSettings.fogColor,
            fogMode = RenderSettings.fogMode,
            fogEndDistance = RenderSettings.fogEndDistance,
            fogStartDistance = RenderSettings.fogStartDistance,
            fog = RenderSettings.fog,
            ambientIntensity = RenderSettings.ambientIntensity,
            flareFadeSpeed = RenderSettings.flareFadeSpeed
        };
    }
}
internal class MDProjectJsonFile : VisionFileJsonSerialized
{
    public const string FileName = "project.json";
    /// <summary>
    /// The project is kept out of the base serialization. CopyThisTo and Flush write it explicitly.
    /// </summary>
    [NonSerialized]
    MDProject project;

    public override bool MarkAsDirty => false;

    public MDProjectJsonFile()
    {
        Name = "project";
        Extension = ".json";
        project = new MDProject();

        // Constructing an instance makes it the editor's current project file, so creating a
        // second one replaces the first.
        Editor.SetCurrentProjectFile(this);
    }

    public override void CopyThisTo(Stream s)
    {
        base.CopyObjectTo(project, s);
    }
    public override void Flush(WorkCache.SaveWorkCacheAsync saveWorkCacheAsync = null)
    {
        project.SaveFlush();
        // Saving uses VisionHelper.ToJson, while loading uses LitJson's JsonMapper.
        string json = VisionHelper.ToJson(project, false);
        File.WriteAllText(Path, json);
    }

    public override List<string> ListDependence()
    {
        return new List<string>();
    }

    public override void ReadFile(string filename)
    {
        // A name that cannot be found as given is tried relative to the cache root; for example,
        // "project.json" becomes Root.Path/project.json.
        if (!File.Exists(filename)) filename = System.IO.Path.Combine(Editor.cache.Root.Path, filename);
        if (File.Exists(filename))
        {
            string json = File.ReadAllText(filename);
            onReadFromJson(json);
        }
        else
        {
            //还没能读取到现场环境，这里应该是没有数据，所以新建一个.
            project = new MDProject();

            // The default project is written to the cache root as project.json, whatever name was
            // asked for.
            string json = VisionHelper.ToJson(project, false);
            string pa = System.IO.Path.Combine(Editor.cache.Root.Path, FileName);
            File.WriteAllText(pa, json);
        }
    }

    internal void ReadRenderSettings()
    {
        project.Environment = LocalizedRenderSetting.ReadFromCurrentRenderSetting();
    }

    protected override void onReadFromJson(string json)
    {
        // The whole project object is replaced by the one read from JSON.
        project = JsonMapper.ToObject<MDProject>(json);
    }

    /// <summary>
    /// 一定要有一个唯一数据段，这样的话，可以允许文件作为project读取，因为毕竟只有一个对象.
    /// </summary>
    internal MDProject GetProject()
    {
        return project;
    }
}
