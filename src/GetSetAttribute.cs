using UnityEngine;

/// <summary>
/// 属性
/// </summary>
public sealed class GetSetAttribute : PropertyAttribute
{
    /// <summary>
    /// 对应的属性字符串形式
    /// </summary>
    public readonly string name;
    /// <summary>
    /// 是否为脏
    /// </summary>
    public bool dirty;
    /// <summary>
    /// 构造
    /// </summary>
    /// <param name="name"></param>
    public GetSetAttribute(string name)
    {
        this.name = name;
    }
}
