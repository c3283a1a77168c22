/*
 * Tests that CustomCursor sets the system cursor each frame from the control under the pointer.
 * SystemCursorImage reads the texture Cursor last received. Styles is indexed by CursorType plus
 * one, and only the Normal and Hand_Point entries get textures here. Choosing Wait hides the
 * system cursor. Leaving the control restores the arrow and visibility and sets the overlay
 * animator's SerializeIndex to 0.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class CursorDriverTests
{
    static Texture2D SystemCursorImage => (Texture2D)UiKit.Get(typeof(Cursor), "texture");

    [Fact]
    public void AControlUnderThePointerSetsTheCursorUntilThePointerLeavesIt()
    {
        var go = new GameObject("cursor", typeof(RectTransform));
        var overlay = UiKit.Add<Animator>("overlay", go);
        var cursor = go.AddComponent<CustomCursor>();
        // Reset is called by name so that Styles is filled before textures are placed in it.
        UiKit.Call(cursor, "Reset");
        var styles = (CursorItem[])UiKit.Get(cursor, "Styles");
        styles[(int)CursorType.Normal + 1].cursor = new Texture2D(2, 2) { name = "arrow" };
        styles[(int)CursorType.Hand_Point + 1].cursor = new Texture2D(2, 2) { name = "hand" };
        UiKit.Set(cursor, "cursorAnimator", overlay);
        var button = UiKit.Add<Image>("button").gameObject.AddComponent<SpecialCursor>();
        try
        {
            Input.mousePosition = new Vector3(960, 540, 0);
            EngineLoop.RunFrame();
            Assert.Equal("arrow", SystemCursorImage.name);
            Assert.Equal(new Vector2(9, -8), ((RectTransform)overlay.transform).anchoredPosition);

            button.OnPointerEnter(UiKit.Pointer());
            EngineLoop.RunFrame();
            Assert.Equal("hand", SystemCursorImage.name);

            button.cursor = CursorType.Wait;
            EngineLoop.RunFrame();
            Assert.False(Cursor.visible);

            button.OnPointerExit(UiKit.Pointer());
            EngineLoop.RunFrame();
            Assert.True(Cursor.visible);
            Assert.Equal("arrow", SystemCursorImage.name);
            Assert.Equal(0f, overlay.GetFloat("SerializeIndex"));
        }
        finally
        {
            // Input and Cursor carry over to later tests, so both are put back.
            Input.mousePosition = Vector3.zero;
            Cursor.visible = true;
            Object.DestroyImmediate(button.gameObject);
            Object.DestroyImmediate(go);
        }
    }
}
