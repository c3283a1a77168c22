/// <summary>
/// Editor view whose Run hook does nothing; only its name is set.
/// </summary>
public class EditorView_TopDown : editorbase
{
    public EditorView_TopDown()
    {
        EditorName = "EditorView TopDown";
    }

    public override void Run()
    {
    }
}
