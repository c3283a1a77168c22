/*
 * Builds a timeline row by hand, with a colour profile, a clip prefab, a title field and a binder,
 * then binds a transform animation holding one entry, one emphasis and one exit clip. The row
 * title takes the object's name. Each clip shows its name, its kind's colour and its start
 * position, and locking the row locks its clips. Deleting the emphasis clip removes it from the
 * animation and hides it. The shared statics are restored in finally.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class AnimationTimelineBinderTests
{
    /// <summary>
    /// Sets the shared clock first, because Mark takes the clip's start from Player.Time.time, then
    /// fills in the kind, class and name through UpdateAnimate.
    /// </summary>
    static void AddAt(AnimateTransformAnimate anim, float time, string type, string cls, string name)
    {
        Player.Time.time = time;
        UiKit.Call(anim, "Mark");
        UiKit.Call(anim, "UpdateAnimate", new AnimationInfo { Type = type, Class = cls, Name = name });
    }

    [Fact]
    public void AnObjectsEntryEmphasisAndExitAreDrawnInTheirColoursAndDeletingOneOnTheRowRemovesItsAnimation()
    {
        EditorMainKit.PutEditorData();
        var colours = ScriptableObject.CreateInstance<ColorProfile>();
        // The colours for entry_anim, strong_anim and exit_anim have red values of 0, 0.5 and 1,
        // so the test can tell the three kinds apart.
        colours.colors = new[] { "entry_anim", "strong_anim", "exit_anim" }
            .Select((n, i) => new ColorProfile.NamedColor { name = "anim_3d_color_" + n, color = new Color(i * 0.5f, 1, 0, 1) }).ToArray();
        UiKit.Set(typeof(TimelineAutoType), "colorProfile", colours);
        var box = new GameObject("宝箱");
        var rowGo = new GameObject("animation row", typeof(RectTransform));
        // Components added to an inactive GameObject don't run Awake until it is activated, so the
        // row is wired up before it wakes.
        rowGo.SetActive(false);
        var row = rowGo.AddComponent<TimelineAutoType>();
        var prefab = UiKit.Add<TimelineAutoTypeClip>("clip", rowGo);
        FrameKit.Put<Image>(prefab, "iconField");
        FrameKit.Put<Text>(prefab, "txtField");
        prefab.gameObject.AddComponent<Image>();
        UiKit.Set(row, "prefab", prefab);
        FrameKit.Put<InputField>(row, "titleInputField");
        var binder = rowGo.AddComponent<AnimateTransformAnimateTimelineBinder>();
        // the clip editor every row asks whether a clip is being edited (none is)
        var keptEditor = ContentEditor.Singleton;
        UiKit.Set(typeof(ContentEditor), "singleton", rowGo.AddComponent<ContentEditor>());
        try
        {
            var anim = new AnimateTransformAnimate(box.transform);
            AddAt(anim, 2f, "出场动画", nameof(AnimSc_T01_ActiveGameObject), "淡入");
            AddAt(anim, 4f, "强调动画", nameof(AnimSc_T01_MoveGameobjects), "移动");
            // The exit clip starts at 3, before the emphasis clip at 4, yet is listed after it, so
            // clips come out grouped by kind rather than sorted by time.
            AddAt(anim, 3f, "退场动画", nameof(AnimSc_T01_DeactiveGameObject), "淡出");
            UiKit.Call(binder, "SetTimeline", row);
            UiKit.Call(binder, "SetTarget", anim);
            Assert.Equal("宝箱", ((InputField)UiKit.Get(row, "titleInputField")).text);

            UiKit.Call(binder, "SetDirty");
            var clips = rowGo.GetComponentsInChildren<TimelineAutoTypeClip>(true).Where(c => c != prefab).ToArray();
            Assert.Equal(new[] { "淡入", "移动", "淡出" }, clips.Select(c => ((Text)UiKit.Get(c, "txtField")).text));
            Assert.Equal(colours.colors[1].color, clips[1].GetComponent<Image>().color);
            // The drawn clip holds the same clip object as the animation's emphasis list.
            Assert.Same(anim.Strong[0].AnimateClip, clips[1].Clip);
            // Clip x = (start + Player.Offset) * Player.Time2AnchoredPosition, with a start of 2
            // for the entry clip.
            Assert.Equal((2 + Player.Offset) * Player.Time2AnchoredPosition, clips[0].Rect.anchoredPosition.x, 2);
            // a locked row locks its clips
            row.Interactable = false;
            Assert.All(clips, c => Assert.False(c.Interactable));
            row.Interactable = true;

            // Delete changes the animation's data and also hides the clip object; the next
            // SetDirty shows two clips.
            UiKit.Call(row, "Delete", clips[1]);
            Assert.Empty(anim.Strong);
            Assert.Empty(anim.StrongProperties);
            Assert.False(clips[1].gameObject.activeSelf);
            UiKit.Call(binder, "SetDirty");
            Assert.Equal(2, rowGo.GetComponentsInChildren<TimelineAutoTypeClip>(true).Count(c => c.gameObject.activeSelf && c != prefab));
        }
        finally
        {
            // Puts back the static clock, profile and singleton that other tests share.
            Player.Time.time = 0;
            UiKit.Set(typeof(TimelineAutoType), "colorProfile", null);
            UiKit.Set(typeof(ContentEditor), "singleton", keptEditor);
            Object.DestroyImmediate(rowGo);
            Object.DestroyImmediate(box);
        }
    }
}
