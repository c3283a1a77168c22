/*
 * Holds program-wide static state: the running version read from the assembly, the command-line
 * arguments read once, and the current application state. It also holds the bundle manifest table
 * and one AssetsManager, which the bundle helpers forward to. A list of 2D lock predicates is kept
 * for callers to register and remove.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Vision.Module;
using Vision.ResManager;

/// <summary>
/// 程序的全局状态: 版本, 命令行, 运行阶段, 登记的资源包与清单, 以及锁住 2D 编辑的界面.
/// </summary>
public static class VisionApp
{
    /// <summary>
    /// 运行中的编辑器版本, 取自程序集版本 (主.次.生成.修订).
    /// </summary>
    public static VisionEditorVersion Version { get; } = FromAssembly();

    public static string[] application_args { get; } = Environment.GetCommandLineArgs();

    public static ApplicationState AppState { get; set; }

    /// <summary>
    /// 资源包清单, 以不带扩展名的包名为键.
    /// </summary>
    public static Dictionary<string, Manifest> BundlesManifest { get; } = new Dictionary<string, Manifest>();

    public static AssetsManager assets { get; } = new AssetsManager();

    // 每个锁返回 true 时 2D 编辑被它挡住.
    private static readonly List<Func<bool>> m_2DLockers = new List<Func<bool>>();

    public static void Register2DLockers(Func<bool> locker)
    {
        // Contains prevents adding the same delegate twice, so a single UnRegister call removes
        // it.
        if (!m_2DLockers.Contains(locker))
            m_2DLockers.Add(locker);
    }

    public static void UnRegister2DLockers(Func<bool> locker)
    {
        m_2DLockers.Remove(locker);
    }

    public static void RegisterBundleFile(string bundleName, TempItem file)
    {
        assets.RegisterBundle(bundleName, file);
    }

    public static GameObject LoadPrefab(string bundleName, string objectName)
    {
        return assets.LoadPrefab(bundleName, objectName);
    }

    private static VisionEditorVersion FromAssembly()
    {
        var v = typeof(VisionApp).Assembly.GetName().Version;
        return new VisionEditorVersion { Version = v.Major, Topic = v.Minor, Fixed = v.Build, Patch = v.Revision };
    }
}
