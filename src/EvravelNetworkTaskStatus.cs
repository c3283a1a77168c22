/// <summary>
/// 公共下载任务的状态; 新建的任务是 None.
/// </summary>
public enum EvravelNetworkTaskStatus
{
    None,
}
