/*
 * Describes .vproj files to the save and load system. The nested meta loader reports the "vproj"
 * format and this loader's full type name for an existing file, and an error meta for a missing
 * one.
 */
using System.IO;
using TalbevikCor.FileAgent;

/// <summary>
/// 工程文件 (.vproj) 的加载器. 元数据里的 CustomLoader 是它的类型名, SaveAndLoad 据此创建它.
/// </summary>
public class VisionProjLoader : IProjectLoader
{
    public class MetaLoader : global::MetaLoader
    {
        protected override SaveAndLoadMeta loadMeta(string file)
        {
            if (!File.Exists(file))
            {
                Error("工程文件不存在: " + file);
                // After the error is reported, the format and loader are empty and the hint names
                // the missing path.
                return new SaveAndLoadMeta { Format = "", CustomLoader = "", Hinted = "Missing file '" + file + "'" };
            }
            return new SaveAndLoadMeta
            {
                Format = "vproj",
                CustomLoader = typeof(VisionProjLoader).FullName,
                Hinted = Path.GetFileNameWithoutExtension(file),
            };
        }
    }
}
