/*
 * The metadata reader registered for ".vscene". A missing or non-zip file logs an error and gets
 * an empty meta. A zip gets a ZippedVsceneMeta with format "vscene", this loader's full type name
 * and the file name as the hint.
 */
using Ionic.Zip;
using System.IO;
using TalbevikCor.FileAgent;

/// <summary>
/// 场景包 (.vscene, zip) 的加载器. 元数据里的 CustomLoader 是它的类型名, SaveAndLoad 据此创建它.
/// </summary>
public class VisionSceneLoader : IProjectLoader
{
    public class MetaLoader : global::MetaLoader
    {
        protected override SaveAndLoadMeta loadMeta(string file)
        {
            if (!File.Exists(file) || !ZipFile.IsZipFile(file))
            {
                Error("不是场景包: " + file);
                return new SaveAndLoadMeta { Format = "", CustomLoader = "", Hinted = "Not a scene package '" + file + "'" };
            }
            return new ZippedVsceneMeta
            {
                Format = "vscene",
                CustomLoader = typeof(VisionSceneLoader).FullName,
                Hinted = Path.GetFileNameWithoutExtension(file),
            };
        }
    }
}
