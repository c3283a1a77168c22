/*
 * Imports 3D models through TriLib and caches each loaded model as an inactive prefab under a
 * shared host object, keyed by file path in Importer.loadedPrefabs. ImportFile either serves a
 * cached path at once or streams the file to the zip or format-specific loader. TriLib then calls
 * onObjectLoaded with the root, onProgress with progress, and onError on failure. When progress
 * reaches 1, the root is cached and a fresh active instance goes to the caller's callback.
 */
using System;
using System.IO;
using TriLibCore;
using Vision.MovieDirector;
using static Vision.MovieDirector.Editor;
using TalbevikCor.Unity;
using UnityEngine;
using TalbevikCor.Win32;

public class VisionImportorTrilib : VisionImportorBase 
{
    /// <summary>
    /// Static, so only one import runs at a time across all instances. A second call while busy is
    /// logged and dropped.
    /// </summary>
    internal static bool isBusy;

    string currentLoadingFile;
    Action<GameObject> callback;
    string title;
    /// <summary>
    /// Created on first access, and again after the host is destroyed.
    /// </summary>
    private VisionImportorBehaviour prefabRoot { get
        {
            if (!VisionImportorBehaviour.instance)
                VisionImportorBehaviour.CreateInstance();
            return VisionImportorBehaviour.instance;
        } }

    bool objectLoading;
    GameObject loadedGameobject;

    /// <summary>
    /// When this is called through a VisionImportorBase reference, an omitted filetype is 'fbx',
    /// because C# takes default arguments from the declared type.
    /// </summary>
    public override void ImportFile(string filename, Action<GameObject> callback, string title = "", string filetype = "zip")
    {
        if (isBusy)
        {
            TalbevikDebug.LogException(new Exception("Importer is busy NOW"));
            return;
        }
        isBusy = true;
        currentLoadingFile = filename;
        loadedGameobject = null;
        objectLoading = true;
        this.title = title;
        var options = AssetLoader.CreateDefaultLoaderOptions(false);
        this.callback = callback;
        // A cached path skips loading: the callback gets a new instance right away and busy is
        // cleared.
        if (Importer.loadedPrefabs.ContainsKey(currentLoadingFile))
        {
            onDone();
            return;
        }
        var file = File.OpenRead(filename);

        if (filetype == "zip")
        {
            AssetLoaderZip.LoadModelFromZipStream(
                file,
                onObjectLoaded,
                onMaterialLoaded,
                onProgress,
                onError,
                null,
                options
                );
        }
        else
        {
            // The loader gets a name built from the title and type: title 'chair' with filetype
            // 'obj' gives 'chair.obj'.
            string fullpath = title + "." + filetype;
            Debug.Log(fullpath);
            AssetLoader.LoadModelFromStream(
                file,
                fullpath,
                filetype,
                onObjectLoaded,
                onMaterialLoaded,
                onProgress,
                onError,
                null,
                options
            );
        }
    }

    private void onError(IContextualizedError obj)
    {
        TalbevikCor.Win32.MessageBox.ShowTopMost(obj.GetInnerException().Message,"模型导入出错");
        Debug.LogError("模型导入失败..." + currentLoadingFile);
        TalbevikDebug.LogException(obj?.GetInnerException());
        Utility.ClearProgressBar();
        onDoneWithError();
    }

    private void onProgress(AssetLoaderContext arg1, float arg2)
    {
        Progress = arg2;
        if (objectLoading == true)
            Utility.DisplayProgressBar("导入模型中...", title, arg2);

        // Only an exact value of 1 finishes the import. Busy is cleared here whether the finishing
        // step succeeded or threw.
        if (arg2 == 1)
        {
            try
            {
                OnGameLoadingFinished();
            }
            catch (Exception ex)
            {
                MessageBox.Show("文件导入成功,但无法正确回调, 似乎发生了点错误", "3D模型加载失败", () => Utility.ClearProgressBar());
                TalbevikDebug.LogException(ex);
            }
            isBusy = false;
        }
    }

    private void onMaterialLoaded(AssetLoaderContext obj)
    {
    }

    private void onObjectLoaded(AssetLoaderContext obj)
    {
        loadedGameobject = obj.RootGameObject;
    }

    /// <summary>
    /// If no root arrived, nothing is cached and the callback is not called, but the progress bar
    /// is still cleared.
    /// </summary>
    private void OnGameLoadingFinished()
    {
        objectLoading = false;
        if (loadedGameobject)
        {
            loadedGameobject.gameObject.SetActive(false);
            loadedGameobject.transform.SetParent(prefabRoot.transform);
            Importer.loadedPrefabs.Add(currentLoadingFile, loadedGameobject);
            onDone();
        }
        Utility.ClearProgressBar();
    }

    private void onDoneWithError()
    {
        isBusy = false;
    }

    private void onDone()
    {
        // Instantiating the inactive cached prefab gives an inactive copy, so the copy is
        // activated. The cached name is copied over to drop Unity's '(Clone)' suffix.
        var newObj = GameObject.Instantiate(Importer.loadedPrefabs[currentLoadingFile]);
        newObj.name = Importer.loadedPrefabs[currentLoadingFile].name;
        newObj.gameObject.SetActive(true);
        callback?.Invoke(newObj);
        isBusy = false;
    }
}
