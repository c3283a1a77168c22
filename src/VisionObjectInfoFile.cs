/// <summary>
/// 3D 物体资源的说明文件（json）：主资源包名和它依赖的资源包名。
/// </summary>
public class VisionObjectInfoFile
{
    public string bundleName;
    public string[] dependBundleNames = new string[0];
}
