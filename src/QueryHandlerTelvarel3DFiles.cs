/*
 * Searches TelvarelAssetInfo entries by keyword with one request for page 1, holding up to 200
 * results. When the request completes, the parsed list goes to the callback. A non-ok code or any
 * parse failure sends an empty array instead.
 */
using System;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using Vision.MovieDirector;


public class QueryHandlerTelvarel3DFiles : IQueryHandler<TelvarelAssetInfo>
{
    public void Query(string keyword, Action<TelvarelAssetInfo[]> callback)
    {
        string url = TelvarelRequest.ModelFiles.GetAssetsQueryAll(new QueryInfo
        {
            category = new CategoryInfo(),
            keyword = keyword,
            page = 1,
            pagesize = 200
        });

        UnityWebRequest request = new UnityWebRequest(url);
        request.downloadHandler = new DownloadHandlerBuffer();
        var request2 = request.SendWebRequest();
        // Runs after Query has returned, so results arrive only through the callback.
        request2.completed += (ao) =>
        {
            var jsonstring = request?.downloadHandler?.text;
            try
            {
                var response = LitJson.JsonMapper.ToObject<TelvarelQueryResponse>(jsonstring);
                // Case-insensitive match on "ok"; a null code throws and falls into the catch,
                // which yields the empty array.
                if (response.code.ToLower() == "ok")
                {
                    // On success the list is passed as is and is null when data or list is
                    // missing.
                    callback?.Invoke(response?.data?.list);
                }
                else
                {
                    callback?.Invoke(new TelvarelAssetInfo[0]);
                }
            }
            catch
            {
                callback?.Invoke(new TelvarelAssetInfo[0]);
            }
        };
    }
}
