/*
 * A DownloadHandlerScript that buffers the response body in memory and writes it to a file under
 * Storage.DocumentRoot/Download/Temp named by the response's ETag. When the Content-Length header
 * arrives it reads the response headers, trims the ETag and picks the destination; if a file of
 * that name and exact size already exists it sets skip and aborts the request. A static
 * downloading list records destination paths, added in SetDestinate and removed in
 * CompleteContent. Bytes are copied to disk in CompleteDownload once the count equals the
 * announced length, or when CompleteContent runs; if no ETag was known by then, it is fetched with
 * a separate header lookup on the request URL.
 */
using TalbevikCor.Unity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;

public class DownloadHandlerTelvarelFile : DownloadHandlerScript
{
    public const string ETag = "ETag";
    public const string ContentLength = "Content-Length";
    /// <summary>
    /// Set true only when an existing file already matches the announced length and the request was
    /// aborted for that reason.
    /// </summary>
    public bool skip
    {
        get;
        protected set;
    }
    private UnityWebRequest m_Request;
    private Dictionary<string, string> headers;
    /// <summary>
    /// Starts at int.MaxValue as the GetProgress divisor until Content-Length or SetDownloadSize
    /// supplies the real length.
    /// </summary>
    private ulong total = int.MaxValue;
    private ulong downloaded;
    /// <summary>
    /// Decides whether ReceiveData stores incoming bytes and is what it returns; false tells Unity
    /// to stop receiving.
    /// </summary>
    private bool continueDownload = false;
    /// <summary>
    /// In-memory buffer for the body, created on the first ReceiveData call and disposed once
    /// CompleteDownload has copied it out.
    /// </summary>
    private Stream destinate = null;
    private string file;
    public string LocalFile
    {
        get
        {
            return file;
        }
    }

    protected override float GetProgress()
    {
        // Bytes received over expected length, e.g. 512 of 2048 gives 0.25.
        return downloaded * 1f / total;
    }

    public static string tempFolder = "Download/Temp";
    public DownloadHandlerTelvarelFile(UnityWebRequest request) : base()
    {
        this.m_Request = request;
    }
    ~DownloadHandlerTelvarelFile() {
        destinate?.Dispose();
    }
    /// <summary>
    /// Joins headers as key:value with nothing between entries; empty before headers have been
    /// read.
    /// </summary>
    protected override string GetText()
    {
        if (headers == null)
        {
            return "";
        }
        StringBuilder sb = new StringBuilder();
        foreach (var item in headers)
        {
            sb.Append(item.Key + ":" + item.Value);
        }

        return sb.ToString();

    }
    protected override void ReceiveContentLengthHeader(ulong contentLength)
    {
        this.total = contentLength;

        //不获取Header会导致没有长度问题
        Thread.Sleep(100);

        // Headers can be null even when a length arrived; then no destination is chosen here and
        // CompleteDownload resolves it later from the URL.
        headers = m_Request.GetResponseHeaders();
        if (headers == null)
        {
            TalbevikDebug.LogError("Cannot get response header from request , but length:" + contentLength);
            return;
        }


        string etag = "";
        if (headers.ContainsKey(ETag))
        {
            etag = headers[ETag];
        }



        // An ETag of three characters or fewer is not used as a file name; the request is marked
        // not legal instead.
        if (!string.IsNullOrEmpty(etag) && etag.Length > 3)
        {
            //trim etag
            // "\"40e1a90e65a1a33acd3eff0d12ef59fe\""
            etag = trimEtag(etag);
            SetDestinate(etag);

        }
        else
        {
            NOT_AN_LEGAL_REQUEST();
        }
    }

    /// <summary>
    /// Returns the text between the first and last double quote, e.g. "abc" gives abc and W/"abc"
    /// also gives abc; a string without quotes comes back unchanged, and one with a single quote
    /// gives an empty string because the length is clamped to zero.
    /// </summary>
    public static string trimEtag(string etag)
    {
        if (string.IsNullOrEmpty(etag))
        {
            return string.Empty;
        }
        char splitChar = '"';
        if (!etag.Contains(splitChar.ToString()))
        {
            return etag;
        }
        var leftIndex = etag.IndexOf(splitChar) + 1;
        var rightIndex = etag.LastIndexOf(splitChar) - leftIndex;

        if (rightIndex < 0)
        {
            rightIndex = 0;
        }

        return etag.Substring(leftIndex, rightIndex);
    }

    private void SetDestinate(string trimedETag)
    {
        if (string.IsNullOrEmpty(trimedETag))
        {
            NOT_AN_LEGAL_REQUEST();
            return;
        }
        // An ETag resolving outside the temp folder, for example through .. segments, clears file
        // and stops the download.
        file = etagToStoredFile(trimedETag);
        if (!IsInsideTempFolder(file))
        {
            file = null;
            NOT_AN_LEGAL_REQUEST();
            return;
        }
        FileInfo fileInfo = new FileInfo(file);
        // A cached file of exactly the announced length counts as already downloaded: skip is set,
        // progress reads 1 and the request is aborted; a size mismatch is logged and the file is
        // fetched again.
        if (fileInfo.Exists)
        {
            //大小相同则不需要下载

            if (fileInfo.Length == (long)total)
            {
                skip = true;
                continueDownload = false;
                downloaded = total;
                m_Request.Abort();
                return;
            }
            else
            {
                TalbevikDebug.LogWarning(string.Format("大小不匹配:{0},{1}", fileInfo.Length, total));
            }
        }

        if (!fileInfo.Directory.Exists)
        {
            fileInfo.Directory.Create();
        }

        // A path already in the static list calls FILE_LOADING and is not added a second time.
        if (downloading.Contains(file))
        {
            FILE_LOADING();
            return;

        }

        downloading.Add(file);

        continueDownload = true;
    }

    internal void Clear()
    {
        try
        {
            CompleteContent();
        }
        catch (Exception e)
        {
            TalbevikDebug.LogWarning("清理下载缓存失败");
            TalbevikDebug.Exception(e);
        }
    }

    /// <summary>
    /// Writes out any buffered data first, then releases the path from downloading and disposes the
    /// buffer; Clear wraps this and logs any exception.
    /// </summary>
    protected override void CompleteContent()
    {
        CompleteDownload();
        downloading.Remove(file);
        destinate?.Dispose();
    }

    private static List<string> downloading = new List<string>();

    /// <summary>
    /// Also moves the point at which ReceiveData triggers CompleteDownload, since that compares
    /// against total.
    /// </summary>
    internal void SetDownloadSize(int size)
    {
        total = (ulong)size;
    }

    /// <summary>
    /// Reads the stored file from disk, not the in-memory buffer.
    /// </summary>
    protected override byte[] GetData()
    {
        return File.ReadAllBytes(file);
    }

    private void FILE_LOADING()
    {
        continueDownload = false;
    }

    private void NOT_AN_LEGAL_REQUEST()
    {
        continueDownload = false;
    }

    protected override bool ReceiveData(byte[] data, int dataLength)
    {
        // On the first chunk the buffer is created and continueDownload is set true, replacing any
        // false value set while the headers were handled.
        if (destinate == null)
        {
            destinate = new MemoryStream();
            continueDownload = true;
        }

        if (continueDownload)
        {
            downloaded += (ulong)dataLength;
            destinate.Write(data, 0, dataLength);

            // Reaching exactly the expected length writes the file at once; otherwise the write
            // waits for CompleteContent.
            if (downloaded == total)
            {
                CompleteDownload();
            }
        }

        return continueDownload;
    }

    private void CompleteDownload()
    {
        try
        {
            //本来是不会发生这种事情, 知道有客户码的字体解码错误.所以这里试试
            if (destinate == null)
            {
                return;
            }
            destinate.Flush();
            try
            {
                // With no destination from the headers, the ETag is looked up for the request URL
                // and SetDestinate runs now.
                if (string.IsNullOrEmpty(file) && tryGetEtag(m_Request.url, out string url))
                {
                    SetDestinate(url);
                }

                if (string.IsNullOrEmpty(file))
                {
                    TalbevikDebug.LogError("数据已经下载完成,但是无法写入数据到本地,无法获取ETag");
                    return;
                }

                if (File.Exists(file))
                {
                    File.Delete(file);
                }



                using var fileStream = File.Create(file);
                // Rewinds because the position sits at the end after the writes.
                destinate.Position = 0;
                destinate.CopyTo(fileStream);
                fileStream.Flush();
            }
            catch (Exception e)
            {
                TalbevikDebug.LogException(e);
            }

            //完成传输, 会导致destinate 没有存储
            destinate.Dispose();
            // With the field null, a later CompleteContent returns early instead of writing the
            // same data twice.
            destinate = null;
        }
        catch
        {
        }
    }

    public static bool tryGetEtag(string url, out string etag)
    {
        etag = GetEtag(url);
        return !string.IsNullOrEmpty(etag);
    }

    public static string GetEtag(string url)
    {
        var full = DownloadHandlerTelvarelFile.GetEtagFull(url);
        if (!string.IsNullOrEmpty(full))
        {
            return trimEtag(full);
        }
        return string.Empty;
    }
    public static string GetEtagFull(string url)
    {
        // Needs TryGetHeader to succeed and the key list to contain ETag with that exact casing;
        // otherwise returns empty.
        if (EvravelNetworkUtil.TryGetHeader(url, out WebHeaderCollection output) && (new List<string>(output.AllKeys)).Contains(DownloadHandlerTelvarelFile.ETag))
        {
            return output.Get(DownloadHandlerTelvarelFile.ETag);
        }
        return string.Empty;
    }
    /// <summary>
    /// 需要该程序所在路径有读写权限. Storage.DocumentRoot
    /// </summary>
    public static string etagToStoredFile(string etag)
    {
        // Gives Storage.DocumentRoot/Download/Temp/<etag> as a full path, with the ETag used as
        // the file name unchanged.
        return new FileInfo(Path.Combine(Storage.DocumentRoot, tempFolder, etag)).FullName;
    }

    private static bool IsInsideTempFolder(string path)
    {
        string root = Path.GetFullPath(Path.Combine(Storage.DocumentRoot, tempFolder));
        // The appended separator keeps a sibling such as Download/TempX from passing the prefix
        // test; the comparison ignores case.
        root = root.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }
}
