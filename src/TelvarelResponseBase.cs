/// <summary>
/// 带数据的回复.
/// </summary>
public class TelvarelResponseBase<T> : TelvarelResponse
{
    public T data;
}
