/// <summary>
/// State of a UIButton, which picks the colour it fades to.
/// </summary>
public enum UIButtonState
{
    Normal,
    Hovered,
    Disabled,
}
