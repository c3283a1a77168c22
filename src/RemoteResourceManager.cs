/*
 * Fetches files in two ways. DownloadToLocal resolves a registered name through
 * LocalResourceManager and blocks on WebClient. DownloadToLocalAsync takes a location directly and
 * runs a UnityWebRequest coroutine through CoroutineHelper. Both put their results under the
 * Download folder, relative to the working directory.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using TalbevikCor.Unity;
using UnityEngine.Networking;

/// <summary>
/// 把资源数据库里登记的远程文件下载到本地的 Download 目录.
/// </summary>
public static class RemoteResourceManager
{
    public const string DownloadFolder = "Download";

    /// <summary>
    /// 按名称下载 (阻塞), 存为 Download/名称; 返回本地完整路径, 没有登记或下载失败时返回 null.
    /// </summary>
    public static string DownloadToLocal(string name)
    {
        if (!LocalResourceManager.FileAvailable(name, out var location))
            return null;
        var dest = new FileInfo(Path.Combine(DownloadFolder, name)).FullName;
        // A registered location that is a local file is copied instead of downloaded, overwriting
        // any earlier download.
        if (File.Exists(location))
        {
            Storage.Copy(location, dest, true);
            return dest;
        }
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(dest));
            using (var client = new WebClient())
            {
                // Downloads to a .tmp file first, so an interrupted transfer never leaves a
                // partial file under the final name.
                client.DownloadFile(location, dest + ".tmp");
            }
            Storage.Copy(dest + ".tmp", dest, true);
            File.Delete(dest + ".tmp");
            return dest;
        }
        catch (Exception e)
        {
            TalbevikDebug.LogError("下载失败 " + location + ": " + e.Message);
            return null;
        }
    }

    /// <summary>
    /// 取得地址所指的文件: 本地已有的直接给出完整路径, 否则下载到 Download 目录.
    /// 完成后一定回调一次: 成功时为本地完整路径, 失败时为 null.
    /// </summary>
    public static void DownloadToLocalAsync(string location, Action<string> onDone)
    {
        if (string.IsNullOrEmpty(location))
        {
            onDone?.Invoke(null);
            return;
        }
        if (File.Exists(location))
        {
            onDone?.Invoke(new FileInfo(location).FullName);
            return;
        }
        CoroutineHelper.PushCoroutine(download(location, onDone));
    }

    private static IEnumerator download(string url, Action<string> onDone)
    {
        // The local name is the URL's last path segment; for example, a path ending in /a/b.png is
        // saved as Download/b.png.
        var dest = new FileInfo(Path.Combine(DownloadFolder, Path.GetFileName(new Uri(url).LocalPath))).FullName;
        var request = new UnityWebRequest(url) { downloadHandler = new DownloadHandlerFile(dest) };
        yield return request.SendWebRequest();
        // Success requires no network or HTTP error and that the destination file exists.
        bool ok = !(request.isNetworkError || request.isHttpError) && File.Exists(dest);
        onDone?.Invoke(ok ? dest : null);
    }
}
