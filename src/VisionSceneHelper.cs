/*
 * Opening a project archive happens in two stages. The coroutine extracts entries into a new
 * temporary folder, one per frame. It then schedules MoveIntoCache to run after the editor
 * finishes initializing; that step copies the files into the work cache, deletes the temporary
 * folder and reloads the cache.
 */
using System;
using System.Collections;
using System.IO;
using Ionic.Zip;
using EditorMain = Vision.MovieDirector.Editor;

/// <summary>
/// 打开工程包 (ProjectSaver 把工作缓存整个打成的 zip): 先解压到一个临时目录, 等编辑器场景初始化好
/// 工作缓存之后 (初始化会清空缓存目录), 再把解出的文件放进缓存并重新读入.
/// </summary>
public static class VisionSceneHelper
{
    /// <summary>
    /// 每解出一项让出一帧, 进度通过 log 报告. 不是 zip 的文件只报告错误, 不登记任何内容.
    /// </summary>
    public static IEnumerator AsyncDecompressAndLoadScene(string zipFile, Action<string> log)
    {
        ZipFile zip;
        try
        {
            zip = ZipFile.Read(zipFile);
        }
        catch (Exception e)
        {
            log?.Invoke("无法打开工程文件: " + e.Message);
            yield break;
        }
        // A GUID in the name keeps repeated loads from sharing one staging folder.
        string staging = Path.Combine(Path.GetTempPath(), "VisionProjectLoad_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(staging);
        using (zip)
        {
            int count = zip.Count, index = 0;
            foreach (ZipEntry entry in zip)
            {
                index++;
                // 解出后会落到临时目录之外的项 (如 "../x") 不解.
                if (!IsInsideFolder(staging, entry.FileName))
                {
                    log?.Invoke("跳过: " + entry.FileName);
                    continue;
                }
                // Files are overwritten silently, so if an archive lists the same path twice, the
                // later entry is kept.
                entry.Extract(staging, ExtractExistingFileAction.OverwriteSilently);
                log?.Invoke(string.Format("解压 {0}/{1}: {2}", index, count, entry.FileName));
                yield return null;
            }
        }
        EditorMain.AddTaskAfterInitFinished(() => MoveIntoCache(staging));
    }

    /// <summary>
    /// 把临时目录里的文件按原来的相对路径放进工作缓存, 删掉临时目录, 再让缓存读入这些文件.
    /// </summary>
    static void MoveIntoCache(string staging)
    {
        string cacheRoot = EditorMain.cache.Root.Path;
        // This is the staging root's length plus one separator, so Substring gives each file's
        // relative path: staging "C:\T\V" and file "C:\T\V\a\b.json" give "a\b.json".
        int rootLength = Path.GetFullPath(staging).TrimEnd(Path.DirectorySeparatorChar).Length + 1;
        foreach (var file in Directory.GetFiles(staging, "*", SearchOption.AllDirectories))
        {
            string dest = Path.Combine(cacheRoot, Path.GetFullPath(file).Substring(rootLength));
            Directory.CreateDirectory(Path.GetDirectoryName(dest));
            File.Copy(file, dest, true);
        }
        Directory.Delete(staging, true);
        EditorMain.cache.LoadFilesFromDirectory();
    }

    static bool IsInsideFolder(string baseDir, string entryName)
    {
        // The trailing separator stops a sibling folder such as "C:\T\V2" from passing as inside
        // "C:\T\V"; the prefix test ignores case.
        string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string full = Path.GetFullPath(Path.Combine(baseDir, entryName));
        return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }
}
