/*
 * Tests CharacterListPresetContainer. It builds a 200 by 200 box with a vertical layout, a row
 * prefab with a label and a toggle, a scrollbar, and a ds pool whose prefab field holds that row.
 * It then draws six presets and later two through private methods, and checks the row objects by
 * name, the scrollbar and the layout's top padding.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using v3dCharacter.Character;
using Xunit;

[Collection("UnityEngine loop")]
public class PresetListTests
{
    [Fact]
    public void APresetListLongerThanItsBoxShowsAScrollbarSizedToTheVisiblePartAndScrollsByPadding()
    {
        var box = UiKit.Add<CharacterListPresetContainer>("presets");
        ((RectTransform)box.transform).sizeDelta = new Vector2(200, 200);
        var layout = box.gameObject.AddComponent<VerticalLayoutGroup>();
        var row = UiKit.Add<CharacterListPresetLi>("row", box.gameObject);
        ((RectTransform)row.transform).sizeDelta = new Vector2(200, 50);
        UiKit.Set(row, "txt", UiKit.Add<Text>("label", row.gameObject));
        UiKit.Set(row, "btn", UiKit.Add<Toggle>("toggle", row.gameObject));
        var scrollbar = UiKit.Add<Scrollbar>("scrollbar", box.gameObject);
        UiKit.Set(box, "scrollbar", scrollbar);
        var dsField = typeof(CharacterListPresetContainer).GetField("ds", BindingFlags.Instance | BindingFlags.NonPublic);
        var ds = Activator.CreateInstance(dsField.FieldType);
        // The pool's prefab is set by reflection because the box's ds field is not public.
        dsField.FieldType.GetField("prefab").SetValue(ds, row);
        dsField.SetValue(box, ds);
        var data = ScriptableObject.CreateInstance<CharacterDataObject>();
        try
        {
            // Six empty options are given, and each row is found by its description text: the
            // second description names a GameObject.
            data.CharacterSelections = new CharacterOptions[6];
            data.CharacterDesciptions = new[] { "学生", "教师", "医生", "厨师", "警察", "司机" };
            UiKit.Call(box, "DrawData", data);
            Assert.NotNull(GameObject.Find("教师"));
            // 6 行 x 50 + 20 = 320, 盒子 200
            Assert.True(scrollbar.gameObject.activeSelf);
            Assert.Equal(200f / 320f, scrollbar.size, 4);
            scrollbar.value = 0.5f;
            // Halfway through the 120 px of overflow is 60, so the top padding moves 60 up from
            // TopSpacing.
            UiKit.Call(box, "ScrollChanged", 0.5f);
            Assert.Equal(-60 + box.TopSpacing, layout.padding.top);
            data.CharacterSelections = new CharacterOptions[2];
            // Two presets need 2 x 50 + 20 = 120 px, which fits in the 200 box, so the scrollbar
            // goes and the rows past the second are no longer found.
            UiKit.Call(box, "DrawData", data);
            Assert.False(scrollbar.gameObject.activeSelf);
            Assert.Null(GameObject.Find("医生"));
        }
        finally
        {
            UnityEngine.Object.DestroyImmediate(box.gameObject);
            UnityEngine.Object.DestroyImmediate(data);
        }
    }
}
