/*
 * Holds a task status that outside code can read but never assign.
 */
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 公共下载任务 .
/// </summary>
public class EvravelNetworkTask
{
    private EvravelNetworkTaskStatus m_status;
    public EvravelNetworkTaskStatus status => m_status;
}
