/*
 * Holds only data: a display title, an optional callback name, and the binding flags used to find
 * that callback; by default both public and non-public instance methods are searched.
 */
using System;
using System.Reflection;

/// <summary>
/// 标记动画片段的字段/属性, 让 VirtualPropertiesProvider 把它列到属性面板.
/// callbackName 是值改变后调用的无参方法, 用 callbackBindings 查找.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class DynamicPropertyAttribute : Attribute
{
    public string title;

    public string callbackName;

    public BindingFlags callbackBindings { get; set; } = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public DynamicPropertyAttribute(string title, string callbackName = null)
    {
        this.title = title;
        this.callbackName = callbackName;
    }
}
