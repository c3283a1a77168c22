/*
 * Builds a fixed catalogue of built-in animation choices, grouped under three category keys for
 * entry, emphasis and exit. The static constructor fills the map once, the first time the class is
 * touched, by calling one collector per category. Each collector returns a list holding one
 * ICanvasAnimateData whose sample instance starts at 0 and has an empty target. Thumbnails are
 * fetched from the global named-texture store at that moment, so the store must be ready before
 * first use. The getters hand back the stored collections themselves rather than copies.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 有一些关于系统类型的便捷的类方法
/// </summary>
public static class CanvasAnimateDataUtil
{
    /// <summary>
    /// Keyed by the three category constants below. Dictionary.Add throws on a repeated key, so
    /// each key is added exactly once, in the static constructor.
    /// </summary>
    private static readonly IDictionary<string, ICollection<ICanvasAnimateData>> map;
    private const string typeKeyword_show = "出场";    
    private const string typeKeyword_strong = "强调";
    private const string typeKeyword_disappear = "退出";
    static CanvasAnimateDataUtil()
    {
        map = new Dictionary<string, ICollection<ICanvasAnimateData>>();
        map.Add(typeKeyword_show, collectBuiltInAnimateShow());        
        map.Add(typeKeyword_strong, collectBuiltInAnimateStrong());
        map.Add(typeKeyword_disappear, collectBuiltInAnimateExit());
    }

    private static Texture2D GetTexture(string texName)
    {
        // The as cast yields null instead of throwing when the asset is not a Texture2D, so a
        // thumbnail may be null.
        var asset = Global.Data.GetNamedTexture(texName);
        return asset as Texture2D;
    }

    /// <summary>
    /// 内置的退出动画
    /// </summary>
    private static ICollection<ICanvasAnimateData> collectBuiltInAnimateExit()
    {
        List<ICanvasAnimateData> collection = new List<ICanvasAnimateData>();
        // The GUID reuses the animation class name, and the sample lasts 0.2 seconds at the
        // default speed of 1.
        collection.Add(new ICanvasAnimateData()
        {
            CustomThumbnail = GetTexture("icanim_InstanceHide"),
            GUID = "icanim_InstanceHide",
            Name = "无",
            sampleInstance = new icanim_InstanceHide() {
                StartTime = 0,
                DisplayName = "示例动画",
                Length = 0.2f,
                targetGuid = ""
            }
        });
        return collection;
    }

    /// <summary>
    /// 内置的强调动画
    /// </summary>
    /// <returns></returns>
    private static ICollection<ICanvasAnimateData> collectBuiltInAnimateStrong()
    {
        List<ICanvasAnimateData> collection = new List<ICanvasAnimateData>();
        collection.Add(new ICanvasAnimateData()
        {
            CustomThumbnail = GetTexture("icanim_KeepVisible"),
            GUID = "icanim_KeepVisible",
            Name = "无",
            sampleInstance = new icanim_KeepVisible() {
                                StartTime = 0,
                                DisplayName = "示例动画",
                                Length =1f,
                                 targetGuid = ""
                            }
        });
        return collection;
    }

    /// <summary>
    /// 内置的出场动画
    /// </summary>
    /// <returns></returns>
    private static ICollection<ICanvasAnimateData> collectBuiltInAnimateShow()
    {
        List<ICanvasAnimateData> collection = new List<ICanvasAnimateData>();
        collection.Add(new ICanvasAnimateData()
        {
            CustomThumbnail = GetTexture("icanim_InstanceShow"),
            GUID = "icanim_InstanceShow",
            Name = "无",
            sampleInstance = new icanim_InstanceShow
            {
                StartTime = 0,
                DisplayName = "示例动画",
                Length = 0.2f,
                targetGuid = ""
            }
        });
        return collection;
    }


    /// <summary>
    /// 获得可选择的出场动画
    /// </summary>
    /// <returns></returns>
    internal static ICollection<ICanvasAnimateData> GetShowGraphicAnimates()
    {
        // The key always exists because the static constructor adds it. The shared list is
        // returned, so a change made by one caller is seen by every later caller.
        return map[typeKeyword_show];
    }

    /// <summary>
    /// 获得可选择的退出场动画
    /// </summary>
    /// <returns></returns>
    internal static ICollection<ICanvasAnimateData> GetExitGraphicAnimates()
    {
        return map[typeKeyword_disappear];
    }
}
