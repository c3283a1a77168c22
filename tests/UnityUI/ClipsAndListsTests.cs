/*
 * Tests three list entries of the editor UI. DataStructClipToggle raises onActived only when its
 * toggle turns on, and Prepare drops old listeners. HieProperties_CharacterAnimationClips takes
 * the clip name as its object name and shows the translation from the Chinese word list of the
 * Data/Data resource, which the test adds to and then removes from.
 * PropertyPop_TextStyleSelectionsClip names itself after the preset material and shows a font
 * asset dressed in that material. It also hands itself to onClickNotify when its button is
 * clicked.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class ClipsAndListsTests
{
    [Fact]
    public void AToggleItemSaysItWasChosenOnlyWhenTurnedOnAndForgetsOldListenersWhenReused()
    {
        var item = UiKit.Add<DataStructClipToggle>("voice");
        try
        {
            var toggle = FrameKit.Put<Toggle>(item, "toggle");
            EngineLoop.RunFrame();
            int chosen = 0;
            item.onActived.AddListener(() => chosen++);
            item.SetToggleValue(true);
            item.SetToggleValue(false);
            Assert.Equal(1, chosen);
            // After Prepare the earlier listener no longer hears the toggle, so turning it on
            // leaves chosen at 1.
            item.Prepare();
            toggle.isOn = true;
            Assert.Equal(1, chosen);
        }
        finally { Object.DestroyImmediate(item.gameObject); }
    }

    [Fact]
    public void AnAnimationEntryKeepsTheClipNameAndShowsItsTranslation()
    {
        EditorMainKit.PutEditorData();
        var words = (List<TalbevikCor.Tools.WordsTranslate>)UiKit.Get(Resources.Load("Data/Data"), "Chinese");
        var idle = new TalbevikCor.Tools.WordsTranslate { Key = "idle", Words = "待机" };
        words.Add(idle);
        var entry = UiKit.Add<HieProperties_CharacterAnimationClips>("entry");
        try
        {
            var label = FrameKit.Put<Text>(entry, "NameField");
            entry.SetAnimate("idle");
            Assert.Equal("idle", entry.name);
            Assert.Equal("待机", label.text);
            // with no character to play on, a click is only logged
            entry.OnPointerClick(UiKit.Pointer());
            entry.Recycle();
            Assert.False(entry.gameObject.activeSelf);
        }
        finally { words.Remove(idle); Object.DestroyImmediate(entry.gameObject); }
    }

    [Fact]
    public void ATextStyleEntryShowsTheFontDressedInItsPresetAndHandsItselfToTheClick()
    {
        EditorMainKit.PutEditorData();
        var entry = UiKit.Add<PropertyPop_TextStyleSelectionsClip>("entry");
        try
        {
            var text = FrameKit.Put<TextMeshProUGUI>(entry, "txt");
            var button = entry.gameObject.AddComponent<Button>();
            var style = new Material(Shader.Find("TextMeshPro/Distance Field")) { name = "金色描边" };
            style.SetFloat("_OutlineWidth", 0.3f);
            var preset = new ResourceContentFontPreset(style);
            var font = new Font("Hei");
            // setTextPreset is not public, so it is called by name.
            UiKit.Call(entry, "setTextPreset", preset, font);
            PropertyPop_TextStyleSelectionsClip clicked = null;
            UiKit.Set(entry, "onClickNotify", (System.Action<PropertyPop_TextStyleSelectionsClip>)(c => clicked = c));
            EngineLoop.RunFrame();
            Assert.Equal("金色描边", entry.name);
            Assert.Same(text.font, entry.GetDisplayFontAsset());
            Assert.Equal("Hei", text.font.name);
            // The outline width of 0.3 set on the preset material shows up on the displayed font's
            // material.
            Assert.Equal(0.3f, text.font.material.GetFloat("_OutlineWidth"));
            Assert.Same(font, entry.ReferenceFont);
            button.onClick.Invoke();
            Assert.Same(entry, clicked);
        }
        finally { Object.DestroyImmediate(entry.gameObject); }
    }
}
