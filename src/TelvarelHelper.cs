/*
 * Fetches a material library's category table over HTTP inside a coroutine and parses the JSON
 * with LitJson into a CategoryResponse. Network errors, HTTP errors and JSON errors each move on
 * to the next attempt. The callback runs exactly once, with the first parsed response or with the
 * last error.
 */
using System;
using System.Collections;
using LitJson;
using TalbevikCor.Unity;
using UnityEngine.Networking;

/// <summary>
/// 从在线素材服务器下载素材库的分类表.
/// </summary>
public static class TelvarelHelper
{
    /// <summary>
    /// 下载 asset 的分类表, 最多尝试 tryTimes 次; 成功时 callback(应答, null), 否则 callback(null, 错误).
    /// </summary>
    public static void DownloadCategory(TelvarelAsset asset, Action<CategoryResponse, string> callback, int tryTimes = 1)
    {
        // Math.Max makes a zero or negative tryTimes still make one attempt.
        CoroutineHelper.PushCoroutine(downloadCategory(asset.GetCategoryUrl(), callback, Math.Max(1, tryTimes)));
    }

    private static IEnumerator downloadCategory(string url, Action<CategoryResponse, string> callback, int tryTimes)
    {
        string error = null;
        for (int i = 0; i < tryTimes; i++)
        {
            var request = UnityWebRequest.Get(url);
            yield return request.SendWebRequest();
            if (request.isNetworkError || request.isHttpError)
            {
                error = request.error;
                continue;
            }
            CategoryResponse response = null;
            try
            {
                response = JsonMapper.ToObject<CategoryResponse>(request.downloadHandler.text);
            }
            catch (JsonException e)
            {
                error = e.Message;
            }
            if (response != null)
            {
                callback?.Invoke(response, null);
                yield break;
            }
        }
        // Falls back to a fixed message when no error text was recorded.
        callback?.Invoke(null, string.IsNullOrEmpty(error) ? "无法下载分类" : error);
    }
}
