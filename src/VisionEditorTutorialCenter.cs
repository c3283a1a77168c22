/// <summary>
/// A static Create entry point with an empty body.
/// </summary>
public class VisionEditorTutorialCenter
{
    public static void Create()
    {
    }
}
