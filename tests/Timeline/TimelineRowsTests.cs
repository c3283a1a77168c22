/*
 * Checks how TimelineGUIManager hands out and tracks timeline rows, and what deleting a clip
 * leaves behind. Both tests run inside a TempWorkCache and build a panel from a content row prefab
 * through TimelinePanelKit. The second test swaps the ContentEditor, VAEditor and EditorUI
 * singletons for inactive ones, and restores the saved ones in finally. That way the state shared
 * with other tests is put back even when an assertion fails.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[Collection("UnityEngine loop")]
public class TimelineRowsTests
{
    [Fact]
    public void AContentRowIsReusedWhileFreeAndNewRowsGetTheNextIndexAndTheirOwnId()
    {
        using (new TempWorkCache())
        {
            var prefab = TimelinePanelKit.ContentRowPrefab();
            var panel = TimelinePanelKit.TimelinePanel(prefab);
            try
            {
                // TryGetTimelineByFreeTime is invoked by name for 1..2 s. The row it returns has
                // index 0, is parented to the panel and is active.
                var first = (TimelineContent)UiKit.Call(typeof(TimelineGUIManager), "TryGetTimelineByFreeTime", 1f, 2f);
                Assert.Equal(0, first.TimelineIndex);
                Assert.True(first.transform.parent == panel.transform && first.gameObject.activeSelf);
                // Nothing is placed on the row between the two calls, so the overlapping range
                // 1.5..3 gets the same row back.
                Assert.Same(first, UiKit.Call(typeof(TimelineGUIManager), "TryGetTimelineByFreeTime", 1.5f, 3f));

                // The new row takes the next index, 1, and an id that is neither 0 nor the first
                // row's. FindTimeline resolves it by that id.
                var second = TimelineGUIManager.CreateNewTimeline();
                Assert.Equal(1, second.TimelineIndex);
                Assert.DoesNotContain(second.timelineID, new[] { 0, first.timelineID });
                Assert.Same(second, TimelineGUIManager.FindTimeline(second.timelineID));
                Assert.Equal(2, TimelineGUIManager.GetAllTimeline().Length);

                // Once UnRegisterTimeline runs, the first row's id no longer resolves.
                UiKit.Call(typeof(TimelineGUIManager), "UnRegisterTimeline", first);
                Assert.Null(TimelineGUIManager.FindTimeline(first.timelineID));
            }
            finally
            {
                Object.DestroyImmediate(panel.gameObject);
                Object.DestroyImmediate(prefab.gameObject);
            }
            // With the panel and prefab destroyed, the manager reports that it is not ready.
            Assert.False(TimelineGUIManager.IsReady);
        }
    }

    [Fact]
    public void DeletingTheLastClipOnScreenKeepsTheRowAndItsFileWhileAClipOffScreenRemains()
    {
        EditorMainKit.PrepareProject();
        using (var work = new TempWorkCache())
        {
            var prefab = TimelinePanelKit.ContentRowPrefab();
            var view = UiKit.Add<TimelineContentClip>("clip", prefab.gameObject);
            UiKit.Set(view, "Icon", UiKit.Add<Image>("icon", view.gameObject));
            UiKit.Set(view, "txt", UiKit.Add<Text>("txt", view.gameObject));
            // Colors gets an empty array of the non-public nested ColorConfig type, built through
            // reflection, so the clip view has a colour table with no entries.
            UiKit.Set(view, "Colors", Array.CreateInstance(typeof(TimelineContentClip).GetNestedType("ColorConfig", BindingFlags.NonPublic), 0));
            UiKit.Set(UiKit.Get(prefab, "ds"), "prefab", view);
            var panel = TimelinePanelKit.TimelinePanel(prefab);
            // what a delete reaches: the clip editor, the scene editor and the main properties panel
            object contentEditor = ContentEditor.Singleton, sceneEditor = UiKit.Get(typeof(VAEditor), "Editor"), editorUi = UiKit.Get(typeof(EditorUI), "singleton");
            var editors = new GameObject("editors", typeof(RectTransform));
            // The holder stays inactive so its editor components do not start during this test's
            // frames.
            editors.SetActive(false);
            UiKit.Set(typeof(ContentEditor), "singleton", editors.AddComponent<ContentEditor>());
            var vaEditor = editors.AddComponent<VAEditor>();
            UiKit.Set(vaEditor, "mainEditor", new VAEditor.RuntimeEditor());
            UiKit.Set(typeof(VAEditor), "Editor", vaEditor);
            var ui = editors.AddComponent<EditorUI>();
            UiKit.Set(ui, "mainPropertiesPanel", editors.AddComponent<DynamicPropertiesDrawer>());
            UiKit.Set(typeof(EditorUI), "singleton", ui);
            var sounds = new GameObject("sounds");
            // The audio behaviours are created under an inactive object, for the same reason.
            sounds.SetActive(false);
            try
            {
                var row = TimelineGUIManager.CreateNewTimeline();
                // The file is tied to the row's index and holds two clips: near at 1..2 s and far
                // at 900..901 s.
                var file = new ContentContainerFile(row.TimelineIndex);
                var near = new LocalAudioClip { start = 1, end = 2 };
                var far = new LocalAudioClip { start = 900, end = 901 };
                foreach (var clip in new[] { near, far })
                {
                    var sound = UiKit.Add<AudioBehaviourLocalAudio>("sound", sounds);
                    sound.SetClip(clip);
                    file.audios.Add(sound);
                }
                row.Asign(file);
                EngineLoop.RunFrame(0.02f);
                // Only the clip on screen is drawn; far, at 900 s, gets no view.
                var drawn = Assert.Single(row.GetComponentsInChildren<TimelineContentClip>());
                Assert.Same(near, drawn.Clip);

                // Deleting the only drawn clip removes it from the file. The row survives, far is
                // still found on it, and the file stays in the work cache.
                drawn.Delete();
                EngineLoop.RunFrame(0.02f);
                Assert.True(row);
                Assert.Same(row, UiKit.Call(typeof(TimelineGUIManager), "FindTimeline", far));
                Assert.True(work.Cache.Root.Contains(file));
                Assert.Single(file.audios);
            }
            finally
            {
                Vision.MovieDirector.Editor.History.Clear();
                UiKit.Set(typeof(ContentEditor), "singleton", contentEditor);
                UiKit.Set(typeof(VAEditor), "Editor", sceneEditor);
                UiKit.Set(typeof(EditorUI), "singleton", editorUi);
                Object.DestroyImmediate(sounds);
                Object.DestroyImmediate(editors);
                Object.DestroyImmediate(panel.gameObject);
                Object.DestroyImmediate(prefab.gameObject);
            }
        }
    }
}
