/// <summary>
/// 文本的水平对齐; 顺序与 ScreenAreaTextAlignSetting 的开关顺序一致.
/// </summary>
public enum VisionTextAlignment
{
    Left,
    Center,
    Right,
}
