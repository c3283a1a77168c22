// Stand-in for TriLibCore's AssetLoaderZip: loads the first Wavefront OBJ model in a zip (with the .mtl
// beside it), through the OBJ-only AssetLoader stand-in; a zip without one fails through onError.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;

namespace TriLibCore
{
    public static class AssetLoaderZip
    {
        public static AssetLoaderContext LoadModelFromZipStream(Stream stream,
            Action<AssetLoaderContext> onLoad = null, Action<AssetLoaderContext> onMaterialsLoad = null,
            Action<AssetLoaderContext, float> onProgress = null, Action<IContextualizedError> onError = null,
            GameObject wrapperGameObject = null, AssetLoaderOptions assetLoaderOptions = null, object customContextData = null)
        {
            var context = new AssetLoaderContext();
            var folder = Path.Combine(Path.GetTempPath(), "trilib-" + Guid.NewGuid().ToString("N"));
            try
            {
                AssetLoader.Load(context, () =>
                {
                    using (var zip = new ZipArchive(stream, ZipArchiveMode.Read, true))
                    {
                        zip.ExtractToDirectory(folder);
                    }
                    // Only OBJ files are looked for here, unlike TriLib, which also loads other
                    // formats it supports, such as FBX and glTF, from a zip.
                    var model = Directory.GetFiles(folder, "*.obj", SearchOption.AllDirectories).OrderBy(f => f).FirstOrDefault();
                    if (model == null)
                        throw new NotSupportedException("The zip holds no Wavefront OBJ model: this loader reads OBJ only");
                    context.Filename = Path.GetFileName(model);
                    return new Assimp.AssimpContext().ImportFile(model);
                }, wrapperGameObject, onLoad, onMaterialsLoad, onProgress, onError);
            }
            finally
            {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
            return context;
        }
    }
}
