/*
 * Records the select and deselect events of a ContentEditorSelection for two subtitle clips. Each
 * clip is given a Subtitle as its ReferenceParagraph.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class ClipSelectionTests
{
    [Fact]
    public void SelectingAClipFirstDeselectsTheOneBeforeAndClearingTwiceSaysSoOnce()
    {
        var a = UiKit.Add<Timeline_SubtitleClip>("a");
        var b = UiKit.Add<Timeline_SubtitleClip>("b");
        try
        {
            foreach (var c in new[] { a, b }) UiKit.Set(c, "ReferenceParagraph", new Subtitle());
            var selection = new ContentEditorSelection();
            var said = new List<string>();
            selection.OnItemSelect.AddListener(c => said.Add("+" + c.name));
            selection.OnItemDeselect.AddListener(c => said.Add("-" + c.name));
            selection.SetSelect(a);
            // Selecting b deselects a first, so "-a" comes between "+a" and "+b".
            selection.SetSelect(b);
            Assert.Same(b.Clip, selection.CurrentActiveClip);
            selection.ClearSelect();
            // The second ClearSelect finds nothing selected and raises no event, so "-b" appears
            // once.
            selection.ClearSelect();
            Assert.False(selection.isSelected);
            Assert.Equal(new[] { "+a", "-a", "+b", "-b" }, said);
        }
        finally { Object.DestroyImmediate(a.gameObject); Object.DestroyImmediate(b.gameObject); }
    }
}
