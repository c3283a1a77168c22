/// <summary>
/// 一帧中记录下的某种数据。
/// </summary>
public interface IFrameData
{
}
