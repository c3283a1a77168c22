using System;

/// <summary>
/// 按关键字查询素材, 结果交给 callback.
/// </summary>
public interface IQueryHandler<T>
{
    void Query(string keyword, Action<T[]> callback);
}
