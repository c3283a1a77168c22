/*
 * Drives ContentEditorGUI through its handles. Press creates a handle with a flag and enters it,
 * so the GUI knows which handle is hot. It resets the rect to x 100, width 100 and presses at
 * screen x 500. The editor's private move bounds are set by hand and Player.Offset is zeroed. The
 * finally block restores the offset, the objects and the ContentEditor singleton.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Handle = ContentEditorGUIHandles.ContentEditorGUIHandle;

[Collection("UnityEngine loop")]
public class ClipEdgeDragTests
{
    static PointerEventData At(float x) { var p = UiKit.Pointer(); p.position = new Vector2(x, 0); return p; }

    [Fact]
    public void DraggingAClipsHandlesResizesKeepingFivePixelsMovesUpToTheNextClipAndNeverBeforeZero()
    {
        var before = UiKit.Get(typeof(ContentEditor), "singleton");
        var root = new GameObject("timeline", typeof(RectTransform));
        var editor = root.AddComponent<ContentEditor>();
        var gui = UiKit.Add<ContentEditorGUI>("gui", root);
        var offset = Player.Offset;
        Player.Offset = 0;
        // Pointer distances are multiplied by px, so a drag of n * px moves the rect by n units.
        float px = 1 / Player.ScreenPixelScale;
        // 前面没有内容, 后一段内容从 300 开始: 选中时 UpdateAABBColliders 算出的移动界限
        UiKit.Set(editor, "minTestTime", 0f);
        UiKit.Set(editor, "maxTestTime", Player.TimelineAnchorPositionToTime(300));
        void Press(Handle flag)
        {
            var handle = UiKit.Add<UnityEngine.UI.Image>(flag.ToString(), gui.gameObject).gameObject.AddComponent<ContentEditorGUIHandles>();
            handle.flag = flag;
            handle.OnPointerEnter(UiKit.Pointer());
            gui.Rect.anchoredPosition = new Vector2(100, 0);
            gui.Rect.sizeDelta = new Vector2(100, 20);
            gui.OnPointerDown(At(500));
        }
        try
        {
            Press(Handle.Left);
            // Dragging the left handle 200 right would pass the right edge at 200; the clip keeps
            // a width of 5, so x stops at 195.
            gui.OnDrag(At(500 + 200 * px));
            Assert.Equal((195f, 5f), (gui.Rect.anchoredPosition.x, gui.Rect.sizeDelta.x));
            Press(Handle.Center);
            // A centre drag of 180 would put the clip at 280–380, but maxTestTime is the time at
            // 300, so it stops at 200–300 with its width unchanged.
            gui.OnDrag(At(500 + 180 * px));
            Assert.Equal((200f, 100f), (gui.Rect.anchoredPosition.x, gui.Rect.sizeDelta.x));
            // A 500 drag to the left stops at 0, the position of minTestTime.
            gui.OnDrag(At(500 - 500 * px));
            Assert.Equal(0f, gui.Rect.anchoredPosition.x, 2);
            // ShouldClearDirty reports true once after the drags and false on the next call.
            Assert.True((bool)UiKit.Call(gui, "ShouldClearDirty"));
            Assert.False((bool)UiKit.Call(gui, "ShouldClearDirty"));
        }
        finally
        {
            Player.Offset = offset;
            Object.DestroyImmediate(root);
            UiKit.Set(typeof(ContentEditor), "singleton", before);
        }
    }
}
