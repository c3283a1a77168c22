/// <summary>
/// 资源服务器列出的一个图形素材: 名称, 文件地址和缩略图地址.
/// </summary>
public class GraphicAssetsRequest
{
    public string title;
    public string url;
    public string thumbnail;
}
