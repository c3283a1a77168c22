using LitJson;

/// <summary>
/// 把角色文件中的一条 json 读成片段 T 的处理器。
/// </summary>
public abstract class CharacterDataTypeHandler<T> : CharacterDataTypeHandler where T : CharacterClipRange
{
    public abstract T Convert(JsonData data);

    public override CharacterClipRange ConvertFrom(JsonData data)
    {
        return Convert(data);
    }
}
