/// <summary>
/// 时间轴轨道的交互状态，决定背景的颜色。
/// </summary>
public enum TimelineStatus
{
    None,
    Interactable,
    NotInteractable,
    Selected,
}
