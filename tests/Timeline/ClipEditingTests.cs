/*
 * Builds a row of three TimelineAutoTypeClip subtitles at 0–2, 3–5 and 8–10, plus a ContentEditor,
 * then drags the middle clip. Beginning a drag selects the clip and moves the editor GUI into the
 * row on top of it. Drag moves only the GUI, and it stops at neighbours. Ending the drag writes
 * the GUI's place back to the subtitle as times. The finally block removes the editor's mediator
 * and restores the static editor holder and the ContentEditor singleton, so later tests see the
 * state they expect.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[Collection("UnityEngine loop")]
public class ClipEditingTests
{
    // the editor holder as the program has it, without the scene editors that need the scene's assets
    static VisionEditor Editors()
    {
        // GetUninitializedObject runs no constructor or field initialiser, so the two editor
        // collections are set by hand before the instance is installed as the static Editor.
        var editors = (VisionEditor)FormatterServices.GetUninitializedObject(typeof(VisionEditor));
        UiKit.Set(editors, "normalEditors", new List<IEditor>());
        UiKit.Set(editors, "m_editors", new IEditor[0]);
        UiKit.Set(typeof(VisionEditor), "Editor", editors);
        return editors;
    }

    static TimelineAutoTypeClip Clip(GameObject row, float start, float end)
    {
        var clip = UiKit.Add<TimelineAutoTypeClip>("clip " + start, row);
        clip.SetItem(new Subtitle { start = start, end = end, content = "x" });
        UiKit.Set(clip, "isGraphicStateChanged", false); // no hover highlight in this row
        return clip;
    }

    static PointerEventData At(float x) => new PointerEventData(EventSystem.current) { position = new Vector2(x, 0) };

    [Fact]
    public void DraggingTheEditedClipStopsAtItsNeighbourAndTheDropBecomesItsTimes()
    {
        var before = VisionEditor.Editor;
        var keptEditor = ContentEditor.Singleton;
        Editors();
        var row = new GameObject("row", typeof(RectTransform));
        var holder = new GameObject("content editor", typeof(RectTransform));
        // The holder stays inactive until gui is assigned, so the ContentEditor is only enabled
        // once its gui field is set.
        holder.SetActive(false);
        var editor = holder.AddComponent<ContentEditor>();
        editor.gui = UiKit.Add<ContentEditorGUI>("gui", holder);
        holder.SetActive(true);
        // Time2Pixel is pixels per second; it converts seconds into pointer x and rect x below.
        float px = Player.Time2Pixel;
        try
        {
            Clip(row, 0, 2);
            var edited = Clip(row, 3, 5);
            Clip(row, 8, 10);
            // Frames are run so the clips lay out before any drag.
            FrameKit.Frames();

            edited.OnBeginDrag(At(100));
            Assert.Same(edited, editor.Selection.CurrentActive);
            Assert.True(editor.gui.gameObject.activeSelf);
            Assert.Same(row.transform, editor.gui.transform.parent);
            Assert.Equal(edited.Rect.anchoredPosition, editor.gui.Rect.anchoredPosition);

            // two and a half seconds to the left: the clip stops where the first one ends
            edited.OnDrag(At(100 - 2.5f * px));
            // Moving the 3–5 clip 2.5 s left would start it at 0.5, inside 0–2, so it stops with
            // its start at 2.
            Assert.Equal(2 * px, editor.gui.Rect.anchoredPosition.x, 3);
            FrameKit.Frames();
            edited.OnEndDrag(At(100 - 2.5f * px));
            // The drop keeps the 2 s length, giving 2–4.
            Assert.Equal(2f, edited.Clip.start, 3);
            Assert.Equal(4f, edited.Clip.end, 3);

            // a later drag to the right stops where the last one starts
            edited.OnBeginDrag(At(100));
            edited.OnDrag(At(100 + 9 * px));
            // From 2–4, a 9 s drag would give 11–13; the last clip starts at 8, so the clip stops
            // at 6–8.
            Assert.Equal(6 * px, editor.gui.Rect.anchoredPosition.x, 3);
        }
        finally
        {
            TalbevikCor.MVC.Core.Facade.instance.RemoveMediator(editor.mediatorName);
            Object.DestroyImmediate(holder);
            Object.DestroyImmediate(row);
            UiKit.Set(typeof(VisionEditor), "Editor", before);
            UiKit.Set(typeof(ContentEditor), "singleton", keptEditor);
        }
    }
}
