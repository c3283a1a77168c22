using System;

/// <summary>
/// 运行时编辑器：按目标类型找到它，由它删除该类型的对象。
/// </summary>
public interface IRuntimeEditor
{
    Type target { get; }

    void Delete(object obj);
}
