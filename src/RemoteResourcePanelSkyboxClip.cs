/*
 * When the panel item is clicked and its local bundle file is ready, this loads that skybox bundle
 * in a coroutine, applies its first material as the scene skybox and records the choice in
 * sky.json. SetMaterial is static, so it can also be called directly with a material that is
 * already loaded.
 */
using System.Collections;
using System.IO;
using TalbevikCor.Unity;
using UnityEngine;
using UnityEngine.Networking;
using static Vision.MovieDirector.Editor;

public class RemoteResourcePanelSkyboxClip : EvravelAssetPanelClip
{
    /// <summary>
    /// 下载天空盒是天空盒切割好的bundle文件（真正的大文件）
    /// </summary>
    protected override bool isUsingLargeFile => true;

    protected override void OnPointerClicked()
    {
        loadCheckerIfItNotLoaded();
        // The deploy runs only when the checker reports a ready local file; otherwise the click
        // does nothing here.
        if (assetChecker.CheckAssetStatusAndGetReadyLocalFile())
            DeploySkybox();
    }

    private void DeploySkybox()
    {
        print("deploy sky box file");
        CoroutineHelper.PushCoroutine(asyncLoadMaterialAnSetmat());
    }

    private IEnumerator asyncLoadMaterialAnSetmat()
    {
        string localFile = GetLocalFileName();
        FileInfo info = new FileInfo(localFile);
        UnityWebRequest request = UnityWebRequestAssetBundle.GetAssetBundle(localFile);
        var ao = request.SendWebRequest();

        // The progress bar is refreshed once per frame until the load completes, and it is cleared
        // only after the material is set.
        while (!ao.isDone)
        {
            Utility.DisplayProgressBar("加载中", "正在加载天空盒子 " + loadedAssetInfo.name, ao.progress);
            yield return new WaitForEndOfFrame();
        }
        
        AssetBundle b = DownloadHandlerAssetBundle.GetContent(request);
        Material[] allAsset = b.LoadAllAssets<Material>();
        Material skybox = allAsset[0];
        // Unload(false) frees the bundle but keeps the loaded material alive for the steps below.
        b.Unload(false);
        yield return null;
        SetMaterial(skybox, localFile, name,"");
        Utility.ClearProgressBar();
    }

    public static void SetMaterial(Material skyboxMaiterl,string localFile,string name,string thumbUrl)
    {
        RenderSettings.skybox = skyboxMaiterl;
        Camera[] maincams = FindObjectsOfType<Camera>();
        foreach (var c in maincams)
        {
            if (c.clearFlags == CameraClearFlags.Skybox)
                VisionHelper.RawComponent<Skybox>(c).material = skyboxMaiterl;

        }
        var skyConf = cache.GetOrCreate<SkyboxConf>("sky.json");
        skyConf.AsignSkyData(localFile, name, thumbUrl);
        skyConf.Flush();
    }
}
