using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

/// <summary>
/// 一次编辑会话里每种类型只有一个的实例: 普通对象 (如 VisionAudioPlayer) 按需创建,
/// 场景里的组件 (如 SubtitlePlayer) 在 Awake 登记, OnDestroy 注销. 编辑器退出时全部清空.
/// </summary>
public class VisionInstanceManager
{
    public static VisionInstanceManager EditorInstance { get; } = new VisionInstanceManager();

    private readonly Dictionary<Type, object> m_instances = new Dictionary<Type, object>();
    private readonly Dictionary<Type, Object> m_editorInstances = new Dictionary<Type, Object>();

    /// <summary>
    /// 取 T 的实例; 还没有时, create 为 true 则新建一个登记下来, 否则返回 null.
    /// </summary>
    public T Get<T>(bool create) where T : class, new()
    {
        if (m_instances.TryGetValue(typeof(T), out var found))
            return (T)found;
        if (!create)
            return null;
        var created = new T();
        m_instances.Add(typeof(T), created);
        return created;
    }

    /// <summary>
    /// 登记过且还没销毁的 T 组件, 没有时返回 null.
    /// </summary>
    public T GetEditorInstance<T>() where T : Object
    {
        if (m_editorInstances.TryGetValue(typeof(T), out var found) && found)
            return (T)found;
        return null;
    }

    /// <summary>
    /// 以组件的实际类型登记, 同类型后登记的替换先登记的.
    /// </summary>
    public void AddEditorInstance(Object instance)
    {
        m_editorInstances[instance.GetType()] = instance;
    }

    /// <summary>
    /// 只注销 instance 自己; 同类型已换成别的实例时不动.
    /// </summary>
    public void RemoveEditorInstance(Object instance)
    {
        var type = instance.GetType();
        if (m_editorInstances.TryGetValue(type, out var found) && ReferenceEquals(found, instance))
            m_editorInstances.Remove(type);
    }

    /// <summary>
    /// 编辑器退出: 释放并丢掉所有实例, 下次进入编辑器重新创建.
    /// </summary>
    public void ClearVisionEditorInstance()
    {
        foreach (var instance in m_instances.Values)
            (instance as IDisposable)?.Dispose();
        m_instances.Clear();
        m_editorInstances.Clear();
    }
}
