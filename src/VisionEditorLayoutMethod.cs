/// <summary>
/// VisionEditorLayout 怎样排布: 不排, 横排或竖排.
/// </summary>
public enum VisionEditorLayoutMethod
{
    None,
    Horizontal,
    Vertical,
}
