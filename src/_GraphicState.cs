/// <summary>
/// 界面元素按 GraphicStateBase 算出的显示状态, 决定用哪种颜色.
/// </summary>
public enum _GraphicState
{
    normal,
    hovered,
    pressed,
    disabled,
}
