/// <summary>
/// 远程素材在本地的状态.
/// </summary>
public enum RemoteAssetStatus
{
    /// <summary>
    /// 还未检查过.
    /// </summary>
    unknow,
    /// <summary>
    /// 没有本地文件名, 也没有下载地址.
    /// </summary>
    None,
    NotDownloaded,
    Downloading,
    Ready,
}
