/*
 * Fetches one page of 3D model entries from the resource server when constructed and exposes them
 * through Get as ResourceContentObject3D items. The constructor starts a coroutine that waits one
 * frame, fills the query fields, sends the request to the address built from Request and stores
 * the parsed list. Until that finishes, or if it fails, Get returns an empty array for that type.
 */
using System.Collections;
using System.Collections.Generic;
using TalbevikCor.Unity;
using UnityEngine;
using UnityEngine.Networking;

namespace Vision.RRRP.ResourcesModel
{
    class NetworkResourcesProviderVision3D : ResourcesProviderNull
    {
        /// <summary>
        /// Stored as the base type; the coroutine casts it back to ClientResourceRequest3DModel to
        /// set the query fields before it reads Request.
        /// </summary>
        ClientResourceRequest request;

        private List<GraphicAssetsRequest> list_3d_objs;

        public NetworkResourcesProviderVision3D()
        {
            request = new ClientResourceRequest3DModel();
            CoroutineHelper.PushCoroutine(load3DModelListAsync());
            
        }

        IEnumerator load3DModelListAsync()
        {
            yield return null;
            ((ClientResourceRequest3DModel)request).CatID = 0;
            ((ClientResourceRequest3DModel)request).Filter = "植物";
            ((ClientResourceRequest3DModel)request).Page = 1;
            ((ClientResourceRequest3DModel)request).PageSize = 120;
            // The address is read only after the fields are set, because Request is built from the
            // current conditions.
            var url = request.Request;
            UnityWebRequest req = new UnityWebRequest(url)
            {
                downloadHandler = new DownloadHandlerBuffer()
            };
            var downloadHandler = req.downloadHandler;

            var ao = req.SendWebRequest();
            yield return ao;

            if (ao.isDone)
            {
                // On an HTTP or network error, or a reply that cannot be parsed, the list stays
                // null.
                if (req.isHttpError || req.isNetworkError) {
                    Debug.LogError("网络错误无法加载3d对象列表");
                }
                else
                {
                    EvravelRespone respone = EvravelRespone.GetRespone(downloadHandler.text);
                    if (respone != null)
                        list_3d_objs = new List<GraphicAssetsRequest>(respone.data);
                    else
                    {
                        Debug.LogError("error");
                    }
                }
            }
        }
        public override ResourceContent[] Get(System.Type t)
        {
            // Matching uses the short type name, and any other type returns null, so Get<T> then
            // yields null as well.
            var name = t.Name;
            switch (name)
            {
                case "ResourceContentObject3D":
                    
                    // This returns an empty array if the list is still null, that is before the
                    // request finishes or after it fails.
                    ResourceContentObject3D[] arr = new ResourceContentObject3D[list_3d_objs == null ? 0 : list_3d_objs.Count];
                    for (int i = 0; i < arr.Length; ++i)
                        arr[i] = new ResourceContentObject3DGraphicAssetsRequest(list_3d_objs[i]);
                    return arr;
            }
            return null;
        }

        public override T[] Get<T>()
        {
            var type = typeof(T);
            return Get(type) as T[];
        }

        
    }
}
