/// <summary>
/// 对象池里的项: Prepare 在取出使用前调用, Recycle 在放回池中时调用.
/// </summary>
public interface IRecyclable
{
    void Prepare();
    void Recycle();
}
