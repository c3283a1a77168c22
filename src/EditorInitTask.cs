using UnityEngine;

/// <summary>
/// 编辑器启动时的一项初始化工作. Log 记下进度并写到控制台, 做完后 isDone 设为 true.
/// </summary>
public class EditorInitTask
{
    private string m_log = string.Empty;

    public bool isDone;

    public string Log
    {
        get => m_log;
        set
        {
            m_log = value;
            Debug.Log("[初始化] " + value);
        }
    }
}
