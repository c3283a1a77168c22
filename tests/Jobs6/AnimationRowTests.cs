using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jobs6
{
    [Collection("UnityEngine loop")]
    public class AnimationRowTests
    {
        static void AddAt(AnimateTransformAnimate anim, float time, string type, string cls, string title)
        {
            Player.Time.time = time;
            Jobs6Kit.Call(anim, "Mark");
            Jobs6Kit.Call(anim, "UpdateAnimate", new AnimationInfo { Type = type, Class = cls, Name = title });
        }

        [Fact]
        public void AnObjectsAnimationsAreDrawnAsClipsOnItsRowWhichLocksThemAndDeletesThroughTheObject()
        {
            Jobs2Kit.PutEditorData();
            var data = Resources.Load("Data/Data");
            var named = (Object[])Jobs6Kit.Get(data, "NamedAssets");
            var colors = ScriptableObject.CreateInstance<ColorProfile>();
            colors.name = "_cpf_02";
            Jobs6Kit.Set(data, "NamedAssets", named.Concat(new Object[] { colors }).ToArray());
            var box = new GameObject("box");
            var anim = new AnimateTransformAnimate(box.transform);
            var row = new GameObject("row", typeof(RectTransform));
            row.SetActive(false);
            var timeline = row.AddComponent<TimelineAutoType>();
            var template = UiKit.Add<TimelineAutoTypeClip>("clip", row);
            UiKit.Set(template, "iconField", UiKit.Add<Image>("icon", template.gameObject));
            UiKit.Set(template, "txtField", UiKit.Add<Text>("text", template.gameObject));
            UiKit.Set(timeline, "prefab", template);
            UiKit.Set(timeline, "titleInputField", UiKit.Add<InputField>("title", row));
            row.SetActive(true);
            var binder = new GameObject("binder");
            binder.SetActive(false);
            var bind = binder.AddComponent<AnimateTransformAnimateTimelineBinder>();
            var clipEditor = new GameObject("content editor").AddComponent<ContentEditor>();
            try
            {
                AddAt(anim, 2f, "出场动画", nameof(AnimSc_T01_ActiveGameObject), "从无到有慢慢出现");
                AddAt(anim, 4f, "强调动画", nameof(AnimSc_T01_MoveGameobjects), "移动");
                Jobs6Kit.Call(bind, "SetTimeline", timeline);
                Jobs6Kit.Call(bind, "SetTarget", anim);
                Jobs6Kit.Call(bind, "SetDirty");

                var clips = row.GetComponentsInChildren<TimelineAutoTypeClip>().Where(c => c != template).ToArray();
                Assert.Equal(2, clips.Length);
                var entry = clips.Single(c => c.Clip == anim.Entry.AnimateClip);
                var px = Player.Time2AnchoredPosition;
                Assert.Equal((2 + Player.Offset) * px, entry.Rect.anchoredPosition.x, 2);
                Assert.Equal("从无到有慢慢出现", entry.GetComponentInChildren<Text>().text);
                Assert.Equal(anim.EntryProperty.PannelIdentity, entry.PannelIdentity);

                // 锁住这一行: 片段也都不能操作
                timeline.Interactable = false;
                Assert.All(clips, c => Assert.False(c.Interactable));
                Assert.False(row.GetComponent<CanvasGroup>().blocksRaycasts);
                timeline.Interactable = true;
                Assert.All(clips, c => Assert.True(c.Interactable));

                entry.Delete();
                Assert.Null(anim.Entry);
                Assert.False(entry.gameObject.activeSelf);
            }
            finally
            {
                Player.Time.time = 0;
                Jobs6Kit.Set(data, "NamedAssets", named);
                Jobs6Kit.Set(typeof(TimelineAutoType), "colorProfile", null);
                Jobs6Kit.Set(typeof(ContentEditor), "singleton", null);
                Object.DestroyImmediate(clipEditor.gameObject);
                Object.DestroyImmediate(binder);
                Object.DestroyImmediate(row);
                Object.DestroyImmediate(box);
            }
        }
    }
}
