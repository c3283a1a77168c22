/*
 * Downloads url with a new WebClient on each call; the client is disposed inside its completion
 * handler before the result, or null, reaches the caller.
 */
using System;
using System.Net;

public partial class NetworkResourceGetter
{
    /// <summary>
    /// 异步下载整个地址的数据; 下载完成后交给 onLoadFinished, 出错或取消时交出 null.
    /// </summary>
    public void LoadDataAsync(Action<byte[]> onLoadFinished)
    {
        WebClient client = new WebClient();
        client.DownloadDataCompleted += (sender, e) =>
        {
            client.Dispose();
            onLoadFinished.Invoke(e.Error == null && !e.Cancelled ? e.Result : null);
        };
        client.DownloadDataAsync(new Uri(url));
    }
}
