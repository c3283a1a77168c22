/*
 * Stores registered bundle bytes by name and runs a coroutine that registers a bundle's
 * dependencies, then the bundle itself, before building it from memory. VisionBundle hosts the
 * coroutine on a temporary GameObject that is destroyed when the routine ends. It reports progress
 * through a LogHandle and calls OnLoadFinished only on success.
 */
using System;
using UnityEngine;
public class BundleCollectionDatas
{
    private System.Collections.Generic.Dictionary<string, byte[]> datas = new System.Collections.Generic.Dictionary<string, byte[]>();
    /// <summary>
    /// Setting adds or replaces an entry; getting an unknown name throws KeyNotFoundException.
    /// </summary>
    public byte[] this[string bundleName]
    {
        get { return datas[bundleName]; }
        set {
            if (!Contains(bundleName)) datas.Add(bundleName, null);
            datas[bundleName] = value;
        }
    }
    public bool Contains(string bundleName) => datas.ContainsKey(bundleName);
}


public class VisionBundle
{
    private byte[] data;
    private string bundleName;
    private string[] relyBundles;
    public AssetBundle assetBundle { get; protected set; }
    /// <summary>
    /// Uses UnityEngine.Object's bool conversion, which is false until a bundle is assigned and
    /// again once it is destroyed.
    /// </summary>
    public bool Loaded => assetBundle;
    public VisionBundle(string bundleName, params string[] relybundles)  {
        this.bundleName = bundleName;
        relyBundles = relybundles;
    }

    public void AsyncLoadBundle(Action<AssetBundle> OnLoadFinished, LogHandle handle = null)
    {
        GameObject obj = new GameObject();
        emptyComponent empty = obj.AddComponent< emptyComponent>();
        empty.StartCoroutine(RunAndDestroyHost(AsyncLoadBundleMainThread(OnLoadFinished,handle), obj));
    }
    private System.Collections.IEnumerator RunAndDestroyHost(System.Collections.IEnumerator routine, GameObject host)
    {
        yield return routine;
        UnityEngine.Object.Destroy(host);
    }
    private class emptyComponent : MonoBehaviour { 
    
    }
    System.Collections.IEnumerator AsyncLoadBundleMainThread(Action<AssetBundle> OnLoadFinished,LogHandle handle = null)
    {
        yield return null;
        bool hasError = false;
        if (handle == null) handle = new LogHandle();
        if (handle.ErrorHandle == null) handle.ErrorHandle = str => { };
        // Added to the caller's handle, so any error reported during this run, including by the
        // utility calls, stops the sequence at the next check.
        handle.ErrorHandle += str => { hasError = true; };

        if (relyBundles != null)
        {
            // mc counts the dependencies plus the main bundle. With two dependencies, progress
            // reports 1/3 and 2/3, then 2/3 again after the loop, then 1 on success.
            int mc = relyBundles.Length + 1;
            for (int i = 0; i < mc - 1;i ++)
            {
                string depenceName = relyBundles[i];
                if (hasError) yield break;
                yield return VisionAssetsUtility.AsyncLoadBundle(depenceName, handle);
                yield return VisionAssetsUtility.CheckDependenceBundleAsync(depenceName, out _);
                handle?.logHandle?.Invoke((i + 1) * 1f / mc, "正在加载依赖");
            }

            handle?.logHandle?.Invoke( (mc - 1) * 1f / mc, "已经加载完所有依赖，正在加载主要资源");
        }

        if (hasError) yield break;

        yield return VisionAssetsUtility.AsyncLoadBundle(bundleName, handle);

        if (hasError) yield break;

        handle?.logHandle?.Invoke(1, "success");

        AssetBundleCreateRequest require = VisionAssetsUtility.GetbundleAsync(bundleName);
        yield return require;

        assetBundle = require.assetBundle;

        // Failure goes through ErrorHandle instead of the callback, so OnLoadFinished only
        // receives a loaded bundle.
        if (Loaded) OnLoadFinished(assetBundle);
        else handle?.ErrorHandle?.Invoke(string.Format("unknow error while loading {0}", bundleName));
       

    }

    public override string ToString() { 
        return data == null ? string.Empty : Convert.ToBase64String(data);
    }
}
