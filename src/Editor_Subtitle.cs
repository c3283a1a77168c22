/// <summary>
/// Editor with no members of its own; it keeps every editorbase default.
/// </summary>
public class Editor_Subtitle : editorbase
{
}
