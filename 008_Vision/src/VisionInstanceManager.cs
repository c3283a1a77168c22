using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 编辑器运行期间的单例登记处: 各模块把自己的实例登记在 EditorInstance, 按类型取回; 编辑器退出时清空.
/// </summary>
public class VisionInstanceManager
{
    public static VisionInstanceManager EditorInstance { get; } = new VisionInstanceManager();

    private readonly List<object> m_Instances = new List<object>();

    /// <summary>
    /// 第一个登记的 T; 没有时为 null.
    /// </summary>
    public T GetEditorInstance<T>() where T : class
    {
        return m_Instances.OfType<T>().FirstOrDefault();
    }

    public void AddEditorInstance(object instance)
    {
        if (!m_Instances.Contains(instance))
            m_Instances.Add(instance);
    }

    public void RemoveEditorInstance(object instance)
    {
        m_Instances.Remove(instance);
    }

    /// <summary>
    /// 取登记的 T; 没有且 create 为 true 时新建并登记一个.
    /// </summary>
    public T Get<T>(bool create) where T : class, new()
    {
        var instance = GetEditorInstance<T>();
        if (instance == null && create)
        {
            instance = new T();
            AddEditorInstance(instance);
        }
        return instance;
    }

    public void ClearVisionEditorInstance()
    {
        m_Instances.Clear();
    }
}
