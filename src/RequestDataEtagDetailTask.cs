using System;

/// <summary>
/// 查询一个地址的 ETag 的任务: 取到时 etag 被设置并调用 onFinished, 失败时先重试 Retry 次, 再调用 onFailure.
/// </summary>
public class RequestDataEtagDetailTask
{
    public string url;
    public string etag;
    public Action onFinished;
    public Action onFailure;
    public int Retry = 3;
}
