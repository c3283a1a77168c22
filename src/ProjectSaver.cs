/*
 * SaveProject drives saving. It takes a file name, flushes scene objects into the work cache, and
 * copies each referenced source into the cache's raw folder. It then writes the static scene and
 * zips the cache into the project file. Sources are looked up by md5 name, first in the cache's
 * raw folder and then in the local raw folder. When the cache is not ready CacheSources is null:
 * new sources go to the local folder, and dependency copying and the local backup do nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ionic.Zip;
using Vision.MovieDirector;

/// <summary>
/// 工程的保存: 把工作缓存打包成工程文件, 并管理工程引用的源文件.
/// 源文件以内容的 md5 命名 (保留扩展名), 放在缓存的 raw 目录里随工程打包 (加载时由 FileHandlerRawData 登记);
/// 本机另存一份在 Storage.DocumentRoot/raw, 离开工程后还能找到.
/// </summary>
public static class ProjectSaver
{
    public const string SourcesFolder = "raw";

    /// <summary>
    /// 当前工程保存到的文件; 空表示还没保存过 (保存时先询问文件名).
    /// </summary>
    public static string ProjectSceneSaveFileName { get; private set; } = string.Empty;

    /// <summary>
    /// 下一次保存结束后调用一次 (参数为是否成功), 之后清空.
    /// </summary>
    public static Action<bool> nextSaveDoneCallback;

    private static string CacheSources
    {
        get
        {
            // Returns null rather than a path when no cache is open; callers test for null.
            if (!Editor.CacheMgr.cacheReady)
                return null;
            return Path.Combine(Editor.cache.Root.Path, SourcesFolder);
        }
    }

    private static string LocalSources
    {
        get { return Path.Combine(Storage.DocumentRoot, SourcesFolder); }
    }

    public static void SetSaveFileName(string fileName)
    {
        ProjectSceneSaveFileName = fileName ?? string.Empty;
    }

    /// <summary>
    /// 把文件作为工程的源文件登记 (复制到缓存的 raw), 返回它的 md5 名.
    /// 传入的已经是登记过的 md5 名时原样返回; 文件不存在时返回空串.
    /// </summary>
    public static string AppendSourceByFileName(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
            return string.Empty;
        if (!File.Exists(fileName))
            return string.IsNullOrEmpty(md52LocalFile(fileName)) ? string.Empty : fileName;

        string md5 = CryptographyUtil.GetMD5(fileName);
        // Without a cache the file is stored in the local folder instead, still under its md5
        // name.
        string dir = CacheSources ?? LocalSources;
        string stored = Path.Combine(dir, md5 + Path.GetExtension(fileName));
        // Identical content gives the same name, so an existing copy is kept rather than
        // overwritten.
        if (!File.Exists(stored))
            Storage.Copy(fileName, stored, false);
        return md5;
    }

    /// <summary>
    /// 文件的 md5 名: 文件名本身就是登记过的 md5 时直接用它, 否则按内容计算; 不复制文件.
    /// </summary>
    public static string CheckMD5NameForFile(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
            return string.Empty;
        string name = Path.GetFileNameWithoutExtension(fileName);
        // Only the name without extension is tested, so a path like raw/AB12.png yields AB12 when
        // that name is stored.
        if (!string.IsNullOrEmpty(md52LocalFile(name)))
            return name;
        return File.Exists(fileName) ? CryptographyUtil.GetMD5(fileName) : string.Empty;
    }

    /// <summary>
    /// md5 名对应的本地文件 (先找工程缓存, 再找本机); 找不到返回空串.
    /// </summary>
    public static string md52LocalFile(string md5)
    {
        // Names with characters that are invalid in file names are rejected before being used as a
        // search pattern.
        if (string.IsNullOrEmpty(md5) || md5.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            return string.Empty;
        foreach (var dir in new[] { CacheSources, LocalSources })
        {
            if (dir == null || !Directory.Exists(dir))
                continue;
            // The pattern md5* also matches longer names, so the exact name without extension is
            // compared.
            var found = Directory.GetFiles(dir, md5 + "*")
                .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == md5);
            if (found != null)
                return found;
        }
        return string.Empty;
    }

    /// <summary>
    /// 场景中的每个对象先把当前状态写进自己的文件, 工程文件 (project.json) 放进缓存, 再把缓存里的每个文件写回磁盘.
    /// </summary>
    public static void SaveChanges()
    {
        if (Editor.CacheMgr.cacheReady)
        {
            // Iterates a snapshot array of the scene objects.
            foreach (var obj in VAEditor.SceneObjectMonos.ToArray())
                obj.OnSaveFlush();
            // The project file is added before SaveRecursize so it is written along with
            // everything else.
            Editor.cache.Root.Add(Editor.ProjectFile);
            Editor.cache.Root.SaveRecursize();
        }
    }

    /// <summary>
    /// 缓存中文件引用的源文件 (md5 名或文件路径), 凡不在工程 raw 里的, 复制进来, 以便随工程打包.
    /// </summary>
    public static void CopiesDependence()
    {
        string dir = CacheSources;
        if (dir == null)
            return;
        foreach (var dependence in ListDependence())
        {
            if (File.Exists(dependence))
            {
                AppendSourceByFileName(dependence);
                continue;
            }
            string local = md52LocalFile(dependence);
            // 编辑器按 md5 登记过的文件 (如选用的字体), 以 md5 名复制进来
            if (string.IsNullOrEmpty(local))
                AppendSourceByFileName(Editor.AssetDatabase.CurrentScene.CheckFileNameForMd5(dependence));
            // Skips names with no stored file and files already inside the cache's raw folder; the
            // rest are copied in from the local folder, overwriting any copy there.
            if (string.IsNullOrEmpty(local) || Path.GetFullPath(Path.GetDirectoryName(local)) == Path.GetFullPath(dir))
                continue;
            Storage.Copy(local, Path.Combine(dir, Path.GetFileName(local)), true);
        }
    }

    /// <summary>
    /// 工程的源文件另存到本机 raw, 关闭工程后仍可使用.
    /// </summary>
    public static void SaveLocalDependenceFiles()
    {
        string dir = CacheSources;
        if (dir == null || !Directory.Exists(dir))
            return;
        foreach (var file in Directory.GetFiles(dir))
        {
            string dest = Path.Combine(LocalSources, Path.GetFileName(file));
            // Existing local copies are kept, since the same md5 name means the same content.
            if (!File.Exists(dest))
                Storage.Copy(file, dest, false);
        }
    }

    /// <summary>
    /// 保存工程: 没有文件名或 saveAsNew 时先询问文件名 (取消算失败), 然后写回缓存, 收集源文件, 打包成工程文件.
    /// </summary>
    public static void SaveProject(bool saveAsNew)
    {
        // The callback is taken and cleared before saving, so it fires once with this save's
        // result even if saving throws.
        var callback = nextSaveDoneCallback;
        nextSaveDoneCallback = null;
        bool success = false;
        try
        {
            string fileName = ProjectSceneSaveFileName;
            // Save-as always asks. An empty answer or an unready cache leaves success false
            // without logging an error.
            if (saveAsNew || string.IsNullOrEmpty(fileName))
                fileName = Editor.SaveNewTemplate();
            if (!string.IsNullOrEmpty(fileName) && Editor.CacheMgr.cacheReady)
            {
                SaveChanges();
                CopiesDependence();
                // Order matters: objects flush before dependencies are listed, and the static
                // scene file must be in the cache before Pack zips it.
                SaveStaticScene();
                Pack(Editor.cache.Root.Path, fileName);
                // The name is stored only after Pack succeeds, so a failed save-as keeps the old
                // target.
                SetSaveFileName(fileName);
                success = true;
            }
        }
        catch (Exception e)
        {
            TalbevikDebug.LogError("保存工程失败: " + e.Message);
        }
        callback?.Invoke(success);
    }

    public static void SaveProjectFromMenu()
    {
        SaveProject(false);
    }

    public static void SaveProjectAsNewFromMenu()
    {
        SaveProject(true);
    }

    /// <summary>
    /// 静态场景 (场景视图中放的模型, 场景页部署的场景) 有模型时打包成 StaticScene.vmap 放进缓存, 随工程保存;
    /// 打开工程时由 FileHandlerStaticScene 读回. 先按现在的子物体更新描述, 读回的模型也算在内.
    /// </summary>
    private static void SaveStaticScene()
    {
        var editor = Editor3DSceneStatic.Editor;
        if (editor?.root == null)
            return;
        string file = Path.Combine(Editor.cache.Root.Path, "StaticScene.vmap");
        // Deleting first means a scene with nothing to save leaves no stale StaticScene.vmap in
        // the package.
        File.Delete(file);
        editor.root.OnSaveFlush();
        if (!editor.hasToSave())
            return;
        using (var s = File.Create(file))
            editor.SaveStaticSceneToStream(s);
    }

    private static List<string> ListDependence()
    {
        var md5s = new List<string>();
        foreach (var f in Editor.cache.Root.GetFiles(false))
        {
            if (f is VisionFile vf)
                md5s.AddRange(vf.ListDependence().Where(m => !string.IsNullOrEmpty(m)));
        }
        // Empty names are dropped and duplicates removed, so each source is handled once.
        return md5s.Distinct().ToList();
    }

    // 先写到临时文件再替换, 保存中途失败不会毁掉原工程.
    private static void Pack(string folder, string fileName)
    {
        // For example, saving to a.vproj writes a.vproj.saving and then replaces a.vproj with it.
        string temp = fileName + ".saving";
        using (var zip = new ZipFile(System.Text.Encoding.UTF8))
        {
            zip.AddDirectory(folder);
            zip.Save(temp);
        }
        if (File.Exists(fileName))
            File.Delete(fileName);
        File.Move(temp, fileName);
    }
}
