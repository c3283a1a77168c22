/// <summary>
/// 一步引导要用户做什么: 只看提示, 点击目标, 或者拖动目标.
/// </summary>
public enum TutorialType
{
    Tips,
    Click,
    Drag,
}
