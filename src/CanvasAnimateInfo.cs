/// <summary>
/// Obsolete as an error, so any use of this type fails compilation.
/// </summary>
[System.Obsolete("这只是个单纯的动画数据信息没有任何意义, 使用icanim_xx替代", true)]
public class CanvasAnimateInfo:ICanvasAnimate
{
    /// <summary>
    /// 此动画的系统名称， 
    /// </summary>
    public string Name;
}
