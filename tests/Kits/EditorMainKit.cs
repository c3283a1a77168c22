using System;
using System.Reflection;
using Vision.MovieDirector;

// What Editor.Main does before the editor's parts run.
static class EditorMainKit
{
    // Editor.Main's ProjectPrepare: the player's first use needs the particle manager.
    public static void PrepareProject()
    {
        UiKit.Call(typeof(Editor), "ProjectPrepare");
    }

    // The editor's data asset (Resources "Data/Data"), the one all tests share (EditorAssets), here with no sprites
    // and the translation list the engine's serialisation never leaves null.
    public static void PutEditorData()
    {
        EditorAssets.Put();
        var data = UnityEngine.Resources.Load("Data/Data");
        var sprites = typeof(Vision.Config.EditorConfig).GetField("GlobalSpriteMap", BindingFlags.Instance | BindingFlags.NonPublic);
        if (sprites.GetValue(data) == null) sprites.SetValue(data, Array.CreateInstance(sprites.FieldType.GetElementType(), 0));
        if (UiKit.Get(data, "Chinese") == null) UiKit.Set(data, "Chinese", new System.Collections.Generic.List<TalbevikCor.Tools.WordsTranslate>());
    }
}
