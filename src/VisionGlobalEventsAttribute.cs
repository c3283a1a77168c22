using System;

/// <summary>
/// 把静态无参方法登记为全局事件 (Global.Event), 名称为 eventName, 没有则用方法名.
/// </summary>
[AttributeUsage(AttributeTargets.Method | AttributeTargets.Assembly, AllowMultiple = false)]
public class VisionGlobalEventsAttribute : Attribute
{
    public string eventName;
}
