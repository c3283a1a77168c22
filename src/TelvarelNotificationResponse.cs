/// <summary>
/// 一条通知: 显示 htmlUrl 的网页, 窗口大小 width x height; 只有 app 里列出的应用才显示它.
/// </summary>
public class TelvarelNotificationResponse
{
    public int id;
    public string[] app;
    public string htmlUrl;
    public int width;
    public int height;
}
