using LitJson;

/// <summary>
/// 图形素材列表的应答: data 为素材 (标题, 地址, 缩略图).
/// </summary>
public class EvravelRespone : TelvarelResponseBase<GraphicAssetsRequest[]>
{
    /// <summary>
    /// 解析应答文本; 文本不是这种应答时返回 null.
    /// </summary>
    public static EvravelRespone GetRespone(string text)
    {
        if (string.IsNullOrWhiteSpace(text))
            return null;
        try
        {
            var respone = JsonMapper.ToObject<EvravelRespone>(text);
            return respone?.data == null ? null : respone;
        }
        catch (JsonException)
        {
            return null;
        }
    }
}
