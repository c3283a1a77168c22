/*
 * Indexes extensionless files under the Download folder into two pools: names containing
 * "dependence" become dependenceBundle entries, and every other file that has a manifest becomes a
 * ManagedBundle carrying that manifest's dependency names. LoadBundleByName finds a bundle by
 * exact name, loads each of its dependencies from the pool synchronously, then loads the bundle
 * itself. The async and check helpers search the same dependence pool by exact, case-sensitive
 * name. Both loader classes keep the loaded AssetBundle and a loaded flag that is set after any
 * load attempt, and the two exception types put the bundle name into their messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class BundleManager
{
    /// <summary>
    /// Bundles that had a manifest entry, kept in directory enumeration order and found by linear
    /// search.
    /// </summary>
    public List<ManagedBundle> bundles;
    public List<dependenceBundle> dependences;
    /// <summary>
    /// The manifests dictionary is keyed by bundle file name, the same name read from the files on
    /// disk. When error is given, it gets one message for each non-dependence file that lacks a
    /// manifest.
    /// </summary>
    public BundleManager(Dictionary<string, Manifest> manifests, Action<string> error = null)
    {
        // The relative path resolves against the process working directory, and GetFiles throws if
        // the folder does not exist.
        string dir = @"Download/";
        DirectoryInfo direct = new DirectoryInfo(dir);
        bundles = new List<ManagedBundle>();
        dependences = new List<dependenceBundle>();
        FileInfo[] fs = direct.GetFiles("*", SearchOption.AllDirectories);
        List<FileInfo> files = new List<FileInfo>(fs);
        // Any name with a dot is dropped, so only extensionless files count as bundles:
        // "ui.manifest" is skipped while "ui" is kept.
        files.RemoveAll(file => file.Name.Contains("."));

        for (int i = 0; i < files.Count; i++)
        {
            FileInfo file = files[i];

            // Dependence bundles are recognized by name alone and are never looked up in the
            // manifests dictionary.
            if (file.Name.Contains("dependence"))
            {
                dependenceBundle temp = new dependenceBundle()
                {
                    bundleName = file.Name,
                    loaded = false,
                    path = file.FullName
                };
                dependences.Add(temp);
                continue;
            }

            // A bundle without a manifest is reported and skipped.
            if (!manifests.ContainsKey( files[i].Name))
            {
                error?.Invoke(string.Format("not found {0}", files[i].Name));
                continue;
            }


            Manifest ma = manifests[file.Name];
            ManagedBundle bundle = new ManagedBundle()
            {
                bundleName = file.Name,
                bundlePath = file.FullName,
                dependence = new List<string>(),
                loaded = false
            };
            // Empty or whitespace entries and the literal "[]" are not recorded as dependencies.
            foreach (string de_str in ma.Dependencies)
            {
                if (!string.IsNullOrWhiteSpace(de_str) && de_str != "[]")
                    bundle.dependence.Add(de_str);
            }
            bundles.Add(bundle);
           
        }
    }
    /// <summary>
    /// Dependencies load before the bundle itself. A dependency name that is not in the pool throws
    /// MissingDependenceBundleException, and any dependencies loaded before it stay loaded.
    /// </summary>
    public AssetBundle LoadBundleByName(string bundleName)
    {
        ManagedBundle bundle = GetManagedBundle(bundleName);
        if (bundle) {

            foreach (string depence_str in bundle.dependence) {
                if (!EnableDependende(depence_str))
                    throw new MissingDependenceBundleException(depence_str);
            }

            // A bundle that is already loaded is returned as is, so repeated calls do not reload
            // the file.
            if (!bundle.loaded)  bundle.Load();

            return bundle.bundle;

        } else {

            throw new Exception("could not get bundle {0} " + bundleName);


        }
        
    }


    /// <summary>
    /// Uses a linear ordinal match on bundleName. The first match wins, and a miss throws instead
    /// of returning null.
    /// </summary>
    public ManagedBundle GetManagedBundle(string bundleName)
    {
        for (int i = 0; i < bundles.Count; i++) {
            if (bundles[i].bundleName.Equals(bundleName)) return bundles[i];
        }

        throw new ManagedBundleNotExistException(bundleName);
    }
    /// <summary>
    /// Finds the first pool entry with this exact name and loads it synchronously if needed. Load
    /// always sets loaded, so a found entry yields true; only a name absent from the pool yields
    /// false.
    /// </summary>
    public bool EnableDependende(string bundleName)
    {
        foreach (dependenceBundle db in dependences)
        {
            if (db.bundleName.Equals(bundleName))
            {
                if (db.loaded) return true;
                db.Load();
                return db.loaded;
            }
        }

        return false;
    }

    /// <summary>
    /// Non-blocking counterpart of EnableDependende. A loaded entry reports (true, "su") at once. A
    /// found but unloaded entry starts an async load and reports (loaded, "continue") when it ends.
    /// An unknown name reports false with a message. onfinished may be null.
    /// </summary>
    public void AsyncEnableDependende(string bundleName,Action<bool,string> onfinished = null) {
        foreach (dependenceBundle pooled in dependences)
        {
            if (pooled.bundleName.Equals(bundleName))
            {
                if (pooled.loaded)
                {
                    onfinished?.Invoke(true, "su");
                    return;
                }

              
                
                pooled.LoadAsync((dependenceBundle db) =>
                {
                    onfinished?.Invoke(db.loaded, "continue");
                });

                return;
            }
        }
        onfinished?.Invoke(false, "bundle not found in dependence pool " + bundleName);
    }
    /// <summary>
    /// True only when the name is in the pool and already loaded; this never starts a load.
    /// </summary>
    public bool CheckBundleDependence(string bundleName)
    {
        foreach (dependenceBundle db in dependences)
        {
            if (db.bundleName.Equals(bundleName))
            {
               return db.loaded;
            }
        }

        return false;
    }
    /// <summary>
    /// Reports whether the name is in the pool, whatever its load state.
    /// </summary>
    public bool ExistBundleDependence(string bundleName) {
        foreach (dependenceBundle db in dependences)
        {
            if (db.bundleName.Equals(bundleName))
            {
                return true;
            }
        }

        return false;
    }
}


/// <summary>
/// A Download file whose name contains "dependence", loaded from its full path and referenced by
/// name from ManagedBundle dependency lists.
/// </summary>
public class dependenceBundle : IBundleLoader
{
    public string bundleName { set; get; }
    public string path { set; get; }
    public bool loaded { set; get; }
    public AssetBundle bundle { internal set; get; }
    /// <summary>
    /// Synchronous load; loaded becomes true even if LoadFromFile returns null.
    /// </summary>
    public AssetBundle Load()
    {
        bundle = AssetBundle.LoadFromFile(path);
        loaded = true;
        return bundle;
    }

    public void LoadAsync(Action<dependenceBundle> onfinished = null) {
        AsyncHelper.Run(AsyncLoadBundles(onfinished));
    }

    /// <summary>
    /// The request is yielded first, and the isDone loop then waits in end-of-frame steps while it
    /// is still running. The callback runs at the end with this instance.
    /// </summary>
    System.Collections.IEnumerator AsyncLoadBundles(Action<dependenceBundle> onfinished) {
        AssetBundleCreateRequest ao = AssetBundle.LoadFromFileAsync(path);
        yield return ao;
        while (!ao.isDone) yield return new WaitForEndOfFrame();
        // A second load that fails, because the first already loaded this file, keeps that first
        // bundle.
        bundle = ao.assetBundle ?? bundle;
        loaded = true;
        onfinished?.Invoke(this);
    }



    /// <summary>
    /// Unload(false) frees the bundle but keeps objects already loaded from it; DropAll passes
    /// true, which also destroys those objects.
    /// </summary>
    public void Drop()
    {
        bundle?.Unload(false);
    }

    public void DropAll()
    {
        bundle?.Unload(true);
    }

    /// <summary>
    /// Adapts LoadAsync to IBundleLoader by handing the callback only the AssetBundle.
    /// </summary>
    public void AsyncLoad(Action<AssetBundle> onfinished) => LoadAsync((dependenceBundle depbundle) => { onfinished?.Invoke(depbundle?.bundle); });

    public static  void CreateFromBundle(AssetBundle bundle) {

    }

    public static void CreateFromFile(string fileName) { 
    
    }
    

}

/// <summary>
/// A regular Download bundle paired with the dependency names from its manifest. Its dependencies
/// are loaded through BundleManager, not by this class.
/// </summary>
public class ManagedBundle : IBundleLoader
{
    public string bundleName { get; set; }
    public string bundlePath { get; set; }
    public List<string> dependence { get; set; }
    public bool loaded { get; set; }
    public AssetBundle bundle { internal set; get; }
    public void AsyncLoad(Action<AssetBundle> onfinished)
    {
        AsyncHelper.Run(AsyncLoadBundles(onfinished));
    }
    /// <summary>
    /// True only when every listed dependency is loaded in the manager's pool and this bundle is
    /// loaded too. With an empty dependency list, the result is just the loaded flag.
    /// </summary>
    public bool IsAvailable(BundleManager manager)
    {
        foreach (string str in dependence)
        {
            if (!manager.CheckBundleDependence(str))
            {
                return false;
            }
        }
        return loaded;
    }
    /// <summary>
    /// Same wait pattern as the dependence loader. The bundle and the flag are set before
    /// onfinished receives the bundle.
    /// </summary>
    private System.Collections.IEnumerator AsyncLoadBundles(Action<AssetBundle> onfinished)
    {
        AssetBundleCreateRequest ao = AssetBundle.LoadFromFileAsync(bundlePath);
        yield return ao;
        while (!ao.isDone) yield return new WaitForEndOfFrame();
        bundle = ao.assetBundle;
        loaded = true;
        onfinished(bundle);
    }


    public void Drop()
    {
        bundle?.Unload(false);
    }

    public void DropAll()
    {
        bundle?.Unload(true);
    }

    /// <summary>
    /// Synchronous load; LoadBundleByName checks loaded first so a loaded bundle is not reloaded.
    /// </summary>
    public AssetBundle Load() {
        bundle =  AssetBundle.LoadFromFile(bundlePath);
        loaded = true;
        return bundle;
    }

    /// <summary>
    /// Lets code test a ManagedBundle with if (bundle), which is true for any non-null reference.
    /// </summary>
    public static implicit operator bool(ManagedBundle bundle)
    {
        return bundle != null;
    }


}

/// <summary>
/// Thrown by GetManagedBundle when no managed bundle has the requested name.
/// </summary>
public class ManagedBundleNotExistException : Exception
{
    private string bundleName;
    public override string Message => "Managed bundle list not exist bundle {0} " + bundleName;

    public ManagedBundleNotExistException(string bundleName)
    {
        this.bundleName = bundleName;
    }
}
/// <summary>
/// Thrown by LoadBundleByName when a listed dependency has no entry in the dependence pool.
/// </summary>
public class MissingDependenceBundleException : Exception
{
    string bname;
    public MissingDependenceBundleException(string bundleName)
    {
        bname = bundleName;
    }
    public override string Message => string.Format("Bundle {0} [dependence] is not found",bname);
}
