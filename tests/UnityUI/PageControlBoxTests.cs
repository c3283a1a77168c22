/*
 * Checks LimitedPanelControlBox paging. Its buttons and input field are wired by reflection and
 * MaxPage is set to 12. Each button press, and each Go with typed text, is traced through the
 * pages that OnPageChanged reports.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PageControlBoxTests
{
    [Fact]
    public void ButtonsAndTheTypedPageMoveThePageWithinItsBounds()
    {
        var box = UiKit.Add<LimitedPanelControlBox>("pager");
        var buttons = new Dictionary<string, Button>();
        foreach (var name in new[] { "First", "Previour", "Next", "Last", "Go" })
            UiKit.Set(box, name, buttons[name] = UiKit.Add<Button>(name, box.gameObject));
        var field = UiKit.Add<InputField>("page", box.gameObject);
        var label = UiKit.Add<Text>("pages", box.gameObject);
        UiKit.Set(box, "pageInputField", field);
        UiKit.Set(box, "PagesTexts", label);
        var pages = new List<int>();
        box.OnPageChanged.AddListener(pages.Add);
        EngineLoop.RunFrame();
        box.MaxPage = 12;
        // Events raised during setup are cleared so that only the presses below are counted.
        pages.Clear();

        buttons["Next"].onClick.Invoke();
        buttons["Last"].onClick.Invoke();
        buttons["Next"].onClick.Invoke();     // already on the last page
        buttons["Previour"].onClick.Invoke();
        field.text = "50";
        buttons["Go"].onClick.Invoke();       // clamped to 12
        field.text = "abc";
        buttons["Go"].onClick.Invoke();       // ignored
        buttons["First"].onClick.Invoke();

        // Next on the last page and unreadable text raise no event, so only five pages appear: 2,
        // 12, 11, 12 and 1.
        Assert.Equal(new[] { 2, 12, 11, 12, 1 }, pages);
        Assert.Equal("1", field.text);
        // The label shows the page count after a slash.
        Assert.Equal("/12", label.text);
        Object.DestroyImmediate(box.gameObject);
    }
}
