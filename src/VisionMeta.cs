/// <summary>
/// 工程中一个对象的元数据，用 guid 找到它。
/// </summary>
public class VisionMeta
{
    public string guid = UidGenerator.GetId();
}
