/*
 * Wraps one bundle source: a parameter string and a loader that turns it into bytes, which by
 * default reads the parameter as a file path. GetBundle loads the bytes and the AssetBundle
 * synchronously while isLoaded is false. AsyncLoadBundle first walks the manifest's dependencies,
 * reads the bytes on a worker thread, then builds the bundle from memory. Both paths share the
 * same data, bundle and isLoaded state. Manifest must be assigned, with non-null Dependencies,
 * before either load is called. ISQABundle groups several such assets built from file paths.
 */
using System;
using System.IO;
using UnityEngine;
using System.Threading.Tasks;
public class ISQableAssets
{
    public Manifest Manifest;

    public byte[] data;

    public string[] tags;

    public bool isUsable { get => isLoaded && DependenceAlreay(); }

    public bool isLoaded { get; private set; } = false;
    

    public ISQableAssets(string parm,Func<string,byte[]> dl = null)
    {
        parameter = parm;
        if (dl == null) dl = fileLoaderFallBack;
        dataLoader = dl;
    }
    private static readonly Func<string, byte[]> fileLoaderFallBack = File.ReadAllBytes;

    private AssetBundle bundle;
    private AssetBundleCreateRequest bundleRequest;
    private string parameter;
    private Func<string, byte[]> dataLoader;

    /// <summary>
    /// Dependency checks run before the isLoaded test, so they happen on every call, even when the
    /// bundle is already cached.
    /// </summary>
    public AssetBundle GetBundle()
    {
        checkDependence();
        if (!isLoaded)
        {
            data = dataLoader(parameter);
            bundle = AssetBundle.LoadFromMemory(data);
            isLoaded = true;
        }
        return bundle;
    }

    bool DependenceAlreay()
    {
        return false;
    }
    void checkDependence() {
        for (int i = 0; i < Manifest.Dependencies.Length;i++)
        VisionAssetsUtility.CheckDependenceBundle(Manifest.Dependencies[i]);
    }

    public void AsyncLoadBundle(Action<bool, AssetBundle> onfinished) {
        AsyncHelper.Run(AsyncWaitDataWasLoaded(onfinished));
    }

    /// <summary>
    /// Runs as a coroutine: it waits one frame, then checks dependencies in order. It stops at the
    /// first one that sets continues to false and calls onfinished(false, null).
    /// </summary>
    System.Collections.IEnumerator AsyncWaitDataWasLoaded(Action<bool, AssetBundle> onfinished) {
        yield return null;
        bool continues = true;
        // hasReturn limits onfinished to one call per run.
        bool hasReturn = false;
        for (int i = 0; i < Manifest.Dependencies.Length; i++) {
            if (continues)
                yield return VisionAssetsUtility.CheckDependenceBundleAsync(Manifest.Dependencies[i],out continues);

            if (!continues) {
                if (!hasReturn) onfinished(false, null);
                hasReturn = true;
                yield break;
            }
               
        }

        if (continues)
        {
            // The data loader runs on a worker thread, and isLoaded is set only when it succeeds;
            // the wait below ends when the task completes.
            var loadTask = Task.Run(() => {
                if (!isLoaded)
                {
                    try
                    {
                        data = dataLoader(parameter);
                        isLoaded = true;
                    }
                    catch
                    {
                        //异常处理
                        Debug.LogError(string.Format("Unable to load data by {0} from {1}", nameof(dataLoader), parameter));
                        data = null;
                    }
                }
            });

            while (!loadTask.IsCompleted) yield return null;

            // If loading threw, the callback gets (false, null).
            if (!isLoaded) { onfinished(false, null); yield break; }

            // The request is created once and kept, so a later call waits on the same request
            // instead of loading the bytes into a second bundle.
            if (bundle == null && bundleRequest == null) bundleRequest = AssetBundle.LoadFromMemoryAsync(data);
            if (bundleRequest != null)
            {
                yield return bundleRequest;
                bundle = bundleRequest.assetBundle;
            }

            if (!hasReturn) onfinished(true, bundle);

            hasReturn = true;
            yield break;
        }

        yield break;
    }

    /// <summary>
    /// Base64 of the loaded bytes; Convert throws while data is still null.
    /// </summary>
    public override string ToString() => Convert.ToBase64String(data);


}


public class ISQABundle
{
    public ISQableAssets[] Bundles;
    public string Identity;
    public string Name;
    public ulong uid { get; protected set; }

    public string Uri { get; protected set; }

    /// <summary>
    /// uid followed by Uri with backslashes turned into underscores; uid 7 and Uri "a\b" give
    /// "7a_b".
    /// </summary>
    public string GUID { get => uid + this.Uri.Replace('\\', '_'); }

    private Func<string, byte[]> dataLoader;

    /// <summary>
    /// Each file path becomes an ISQableAssets with the default file loader. The caller must still
    /// set Manifest on those entries.
    /// </summary>
    public ISQABundle(string id, string name, params string[] bundleFiles)
    {
        Bundles = new ISQableAssets[bundleFiles.Length];
        for (int i = 0; i < Bundles.Length; i++) Bundles[i] = new ISQableAssets(bundleFiles[i]);

        Identity = id;
        Name = name;
    }

    readonly Func<string, byte[]> fileLoaderFallBack = File.ReadAllBytes;



}
