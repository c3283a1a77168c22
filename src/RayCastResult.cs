/// <summary>
/// 射线碰到的一个对象和碰撞点的距离. 是值类型: 找不到时得到的默认值 item 为 null.
/// </summary>
public struct RayCastResult<T>
{
    public T item;
    public float HitDistance;
}
