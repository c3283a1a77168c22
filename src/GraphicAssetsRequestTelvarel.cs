/// <summary>
/// 由素材库的素材生成的图形素材请求.
/// </summary>
public class GraphicAssetsRequestTelvarel : GraphicAssetsRequest
{
    public GraphicAssetsRequestTelvarel(TelvarelAssetInfo info)
    {
        // Copies the three values once; later changes to info do not carry over.
        title = info.name;
        url = info.url;
        thumbnail = info.thumbnail;
    }
}
