/*
 * Loads a model file into a GameObject through TriLib, either from a zip archive or as a
 * single-format stream, and hands the root object to the caller's callback. Each call opens its
 * own file stream and builds its own handlers. The state shared between calls is the counter of
 * imports in flight, which decides when the progress bar is cleared, and the last loader context.
 */
using System;
using System.IO;
using Assimp;
using Talbevik.Graphic3D;
using Talbevik.Graphic3D.IntermediateData;
using TriLibCore;
using UnityEngine;
using Vision;
using Vision.Assets;
using Material = UnityEngine.Material;
using Matrix4x4 = UnityEngine.Matrix4x4;
using Texture = UnityEngine.Texture;

public class VisionImportorTrilibSilence : VisionImportorBase
{
    /// <summary>
    /// Number of imports started and not yet finished. With two overlapping imports it goes 2 → 1 →
    /// 0, and the progress bar is cleared only at 0.
    /// </summary>
    int loading = 0;
    TriLibCore.AssetLoaderContext loaderLast;

    public override void ImportFile(string filename, Action<GameObject> callback, string title = "", string filetype = "fbx")
    {
        this.loading += 1;
        var assetLoaderOptions_minimized = AssetLoader.CreateDefaultLoaderOptions(false);
        var openedStream = File.OpenRead(filename);
        
        // Completion, or a failure with null: the counter drops, the callback gets the root
        // object, and the stream is released.
        var onFinished = new Action<GameObject>((root) =>
        {
            this.loading -= 1;
            if (loading == 0) {
                Vision.MovieDirector.Editor.Utility.ClearProgressBar();
            }
            callback?.Invoke(root);

            // The stream is closed 0.25 seconds after the callback returns, through the coroutine
            // helper, and not inside this handler.
            TalbevikCor.Unity.CoroutineHelper.DoInLater(() =>
            {
            openedStream.Dispose();
            }, 0.25f);
        });

        var onProgress = new Action<AssetLoaderContext, float>((content, progress) =>
        {
            Vision.MovieDirector.Editor.Utility.DisplayProgressBar("导入模型中...", title, progress);
            // Progress 1 is treated as completion.
            if (progress == 1)
            {
                onFinished(content.RootGameObject);
            }
        });

        var onLoadItem = new Action<AssetLoaderContext>((obj) => {
        });
        var onloadMaterial = new Action<AssetLoaderContext>((obj) => {
        });
        var loadAssetError = new Action<IContextualizedError>((obj) => {
            TalbevikDebug.LogError($"load asset error {obj?.Context}");
            onFinished(null);
        });

        // Only the exact lowercase string "zip" takes the archive route. Any other type is passed
        // to TriLib as the extension, with the name built from the title plus that extension, e.g.
        // "chair" and "obj" give "chair.obj".
        if (filetype == "zip") {
            this.loaderLast = AssetLoaderZip.LoadModelFromZipStream(openedStream,
            onLoadItem, onloadMaterial, onProgress, loadAssetError, null, assetLoaderOptions_minimized, null
            );
        } else {
            this.loaderLast = AssetLoader.LoadModelFromStream(openedStream, title + "." + filetype, filetype,
            onLoadItem, onloadMaterial, onProgress, loadAssetError, null, assetLoaderOptions_minimized
            );
        }
    }
    
    public override void Abort()
    {
    }
}
