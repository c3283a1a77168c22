/// <summary>
/// 资源包加载的全局状态.
/// </summary>
public static class AssetsUtility
{
    /// <summary>
    /// 正在从内存加载资源包时为 true.
    /// </summary>
    public static bool IsAssetsbundleLoading;
}
