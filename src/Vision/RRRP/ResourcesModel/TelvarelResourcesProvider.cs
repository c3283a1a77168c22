/*
 * Loads the category tree and the full 3D asset list from the Telvarel service when constructed,
 * using two requests whose completion callbacks fill Tax and list_3d_objs. The constructor returns
 * before either reply arrives, so Get sees an empty list until the asset query completes. Get
 * supports only ResourceContentAnimzAsset and caps the result at 150 entries.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Vision.RRRP.ResourcesModel
{
    class TelvarelResourcesProvider : ResourcesProviderNull
    {
        /// <summary>
        /// Created up front so that Get can read Count before a reply arrives or when none arrives.
        /// </summary>
        private List<GraphicAssetsRequestTelvarel> list_3d_objs = new List<GraphicAssetsRequestTelvarel>();

        public CategoryData Tax { get; private set; }
        private TelvarelQueryResult objects;

        public TelvarelResourcesProvider()
        {
            {
                string cat = TelvarelRequest.ModelFiles.GetCategoryUrl();
                UnityWebRequest req = new UnityWebRequest(cat);
                req.downloadHandler = new DownloadHandlerBuffer();
                req.SendWebRequest().completed += (ao) =>
                {
                    string response = req.downloadHandler.text;
                    // An empty reply is treated as no network access and leaves Tax unset.
                    if (string.IsNullOrEmpty(response))
                    {
                        Debug.LogError("unable access network");
                        return;
                    }
                    Tax = JsonMapper.ToObject<CategoryResponse>(response).data;

                };

                // The query asks for page 1 of an empty category with a page size of
                // ushort.MaxValue, which is 65535 entries.
                string url = TelvarelRequest.ModelFiles.GetAssetsQueryAll(new QueryInfo()
                {
                    category = new CategoryInfo() { },
                    page = 1,
                    pagesize = ushort.MaxValue
                });
                UnityWebRequest req2 = new UnityWebRequest(url);
                req2.downloadHandler = new DownloadHandlerBuffer();
                req2.SendWebRequest().completed += (ao) =>
                {
                    var ret = JsonMapper.ToObject<TelvarelQueryResponse>(req2.downloadHandler.text);
                    // The code check ignores case; a null reply or a null code takes the error
                    // branch.
                    if (ret?.code?.ToLower() == "ok")
                    {
                        objects = ret.data;
                        for (int i = 0, len = objects.list.Length; i < len; ++i)
                        {
                            var obj = objects.list[i];
                            list_3d_objs.Add(new GraphicAssetsRequestTelvarel(obj));
                        }
                    }
                    else
                    {
                        Debug.LogError("Unable load 3d objects from (Telvarel)");
                    }
                };
            }
        }
        public override ResourceContent[] Get(System.Type t)
        {
            var name = t.Name;
            switch (name)
            {
                case "ResourceContentAnimzAsset":
                    // Example: with 400 loaded assets the array holds the first 150; with 40 it
                    // holds all 40.
                    int count = list_3d_objs.Count > 150 ? 150 : list_3d_objs.Count;
                    ResourceContentAnimzAsset[] arr = new ResourceContentAnimzAsset[count];
                    for (int i = 0; i < count; ++i)
                        arr[i] = new ResourceContentAnimzAsset(list_3d_objs[i]);
                    return arr;
            }
            // Any other type name gives null, which Get<T> passes on as null.
            return null;
        }

        public override T[] Get<T>()
        {
            var type = typeof(T);
            // as T[] succeeds only when the returned array's element type is compatible with T;
            // otherwise the result is null.
            return Get(type) as T[];
        }

        
    }
}
