using System.Collections;

/// <summary>
/// 读 .vmap 场景包 (Editor3D_StaticFunctions 导出的 zip: StaticScene.json 加 dependence/ 下的模型),
/// 把其中的物体逐个导入到 root 下.
/// </summary>
[SceneLoader(SceneSourceType.VMap)]
public class VMapSceneLoader : ThreeDSceneLoader
{
    /// <summary>
    /// .vmap 包里的物体自带名字, 只有一个场景, 所以用不到 stageName.
    /// </summary>
    public override IEnumerator loadAdditveStaticSceneAsync(string file, VisionStaticObject root, string stageName = "")
    {
        return Editor3D_StaticFunctions.loadAdditveStaticSceneAsync(file, root);
    }
}
