/*
 * Extracts StaticScene.vmap from the .vscene archive into a temporary file, runs the VMap loader's
 * coroutine on it, and deletes the file when that loader finishes.
 */
using System.Collections;
using System.IO;
using Ionic.Zip;

/// <summary>
/// 读 .vscene 工程里的静态场景: 工程保存时把它打包成 StaticScene.vmap (见 ProjectSaver), 取出后按 .vmap 的读法导入到 root 下.
/// 工程里没有静态场景时什么也不导入, 提示用户.
/// </summary>
[SceneLoader(SceneSourceType.Vscene)]
public class VsceneSceneLoader : ThreeDSceneLoader
{
    public override IEnumerator loadAdditveStaticSceneAsync(string file, VisionStaticObject root, string stageName = "")
    {
        string vmap;
        // The archive is closed before the VMap loader runs, so only the extracted copy is in use.
        using (ZipFile zip = new ZipFile(file))
        {
            var entry = zip["StaticScene.vmap"];
            if (entry == null)
            {
                MessageBox.Show("错误的场景文件");
                yield break;
            }
            vmap = Path.GetTempFileName();
            using (var s = File.Create(vmap))
            {
                entry.Extract(s);
            }
        }
        // Yielding the nested enumerator waits until it finishes, so the temporary file is deleted
        // only afterwards.
        yield return SceneLoaderAttribute.GetLoader(SceneSourceType.VMap).loadAdditveStaticSceneAsync(vmap, root, stageName);
        File.Delete(vmap);
    }
}
