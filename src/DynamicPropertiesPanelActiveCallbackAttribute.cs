using System;

/// <summary>
/// 标记无参实例方法: 属性面板显示该对象时调用.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class DynamicPropertiesPanelActiveCallbackAttribute : Attribute
{
}
