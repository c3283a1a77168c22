/*
 * Checks that the Vector2 drawer shows a property through its Get delegate without calling Set.
 * Edits to both fields within one frame are written through Set only once, when the frame runs,
 * and raise a single OnValueChanged.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class Vector2DrawerTests
{
    [Fact]
    public void EditsOfBothFieldsInOneFrameWriteTheVectorOnceAndShowingItWritesNothing()
    {
        var drawer = UiKit.Add<GaldaNixDrawer_Vector2>("size");
        var x = UiKit.Add<GaldaNixDrawer_NumberField>("x", drawer.gameObject);
        var y = UiKit.Add<GaldaNixDrawer_NumberField>("y", drawer.gameObject);
        UiKit.Set(drawer, "x", x);
        UiKit.Set(drawer, "y", y);
        UiKit.Set(drawer, "FieldText", UiKit.Add<Text>("label", drawer.gameObject));
        var stored = new Vector2(3, 4);
        int writes = 0, changes = 0;
        // Set counts its calls so the test can tell a fill from a write.
        var property = new GaldaNix_Vector2 { Get = () => stored, Set = v => { stored = v; writes++; } };
        property.OnValueChanged += () => changes++;

        drawer.SetProperty(property);
        EngineLoop.RunFrame();
        Assert.Equal(3f, x.Value);
        Assert.Equal(4f, y.Value);
        // Showing the property reads (3, 4) and makes no write.
        Assert.Equal(0, writes);

        x.Value = 10;
        y.Value = 20;
        // Field edits are held until the next frame.
        Assert.Equal(0, writes);
        EngineLoop.RunFrame();
        Assert.Equal(new Vector2(10, 20), stored);
        // The two edits arrive as one write of (10, 20).
        Assert.Equal(1, writes);
        Assert.Equal(1, changes);
        Object.Destroy(drawer.gameObject);
    }
}
