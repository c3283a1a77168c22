/*
 * A pooled item for one skybox. SetRequest fills the title and thumbnail, Recycle blanks the item,
 * and the button starts a coroutine that downloads the skybox bundle and passes its first material
 * to RemoteResourcePanelSkyboxClip.SetMaterial. The request field is shared by the thumbnail
 * callback and the click, so replacing or clearing it changes what both of them act on.
 */
using System.Collections;
using TalbevikCor.Unity;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// 天空盒面板里的一项: 显示天空盒的名称和缩略图, 点击时加载这个天空盒并应用到场景.
/// </summary>
public class ResourcesPanelSkyboxClip : MonoBehaviour, IRecyclable
{
    [SerializeField] private Text title;
    [SerializeField] private RawImage thumbnail;
    [SerializeField] private Button button;

    /// <summary>
    /// Null after Recycle, and in that state a click does nothing.
    /// </summary>
    GraphicAssetsRequest request;

    void Start()
    {
        // The listener is added once, in Start, and survives recycling.
        if (button) button.onClick.AddListener(applySkybox);
    }

    public void Prepare()
    {
        gameObject.SetActive(true);
    }

    public void Recycle()
    {
        gameObject.SetActive(false);
        // Clearing the request also makes a thumbnail download that is still running discard its
        // texture.
        request = null;
        if (thumbnail) thumbnail.texture = null;
    }

    internal void SetRequest(TelvarelAssetInfo info)
    {
        SetRequest(new GraphicAssetsRequestTelvarel(info));
    }

    /// <summary>
    /// 面板画出时不调用 Prepare, 所以这里也让这一项显示出来.
    /// </summary>
    internal void SetRequest(GraphicAssetsRequest request)
    {
        Prepare();
        this.request = request;
        name = request.title;
        if (title) title.text = request.title;
        if (thumbnail && !string.IsNullOrEmpty(request.thumbnail))
        {
            // The local copy is compared with the field when the download returns.
            var current = request;
            DownloadCenter.DownloadOrReload(request.thumbnail, tex =>
            {
                // 下载期间这一项可能已被回收或换成别的天空盒
                if (this.request == current && thumbnail) thumbnail.texture = tex;
            });
        }
    }

    void applySkybox()
    {
        // The request is passed as an argument, so recycling the item during the load does not
        // change which skybox is applied.
        if (request != null)
            CoroutineHelper.PushCoroutine(loadAndApply(request));
    }

    /// <summary>
    /// 天空盒是一个 bundle, 下载到本地后取其中第一个材质, 本地文件作为工程的源文件登记; 加载失败时场景的天空盒保持不变.
    /// </summary>
    IEnumerator loadAndApply(GraphicAssetsRequest applied)
    {
        // The bundle is saved to a local path derived from its URL, then loaded from that file.
        string localFile = Global.Environment.GetSaveName(applied.url);
        yield return DownloadCenter.DownloadFileAsync(applied.url, localFile);
        UnityWebRequest bundleRequest = UnityWebRequestAssetBundle.GetAssetBundle(localFile);
        yield return bundleRequest.SendWebRequest();
        // Logs and stops here, which leaves the scene skybox as it was.
        if (!string.IsNullOrEmpty(bundleRequest.error))
        {
            TalbevikDebug.LogError(bundleRequest.error);
            yield break;
        }
        AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(bundleRequest);
        // A null bundle gives an empty array, and then nothing is applied below.
        Material[] materials = bundle ? bundle.LoadAllAssets<Material>() : new Material[0];
        // Unload(false) frees the bundle but keeps the materials already loaded from it.
        if (bundle) bundle.Unload(false);
        if (materials.Length > 0)
            RemoteResourcePanelSkyboxClip.SetMaterial(materials[0], localFile, applied.title, applied.thumbnail);
    }
}
