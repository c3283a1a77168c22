using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 编辑器启动时的一项初始化工作. 创建时登记, Log 记下进度并写到控制台, 做完后 isDone 设为 true.
/// 所有登记的工作都做完时编辑器才算初始化完成.
/// </summary>
public class EditorInitTask
{
    private static readonly List<EditorInitTask> s_tasks = new List<EditorInitTask>();

    public static bool AllDone => s_tasks.TrueForAll(t => t.isDone);

    private string m_log = string.Empty;

    public bool isDone;

    public EditorInitTask()
    {
        s_tasks.Add(this);
    }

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
