/// <summary>
/// 下载的模型文件的格式.
/// </summary>
public enum EvravelModelType
{
    Unknow,
    /// <summary>
    /// zip 压缩的 FBX.
    /// </summary>
    ZippedFbx,
}
