/*
 * Checks that VisionPopupMenu hides itself on its first frame, then fills from popupmenudata when
 * DrawMenu is called. Entries are shown in sortIndex order and the menu's height is sized to them.
 * An entry with no action, or one marked disabled, cannot be clicked. Clicking an enabled entry
 * runs its action and hides the menu and all of its items.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class PopupMenuTests
{

    [Fact]
    public void TheMenuListsItemsInSortOrderSizesItselfAndAClickRunsTheActionAndCloses()
    {
        var menu = new GameObject("menu", typeof(RectTransform)).AddComponent<VisionPopupMenu>();
        var item = new GameObject("item", typeof(RectTransform)).AddComponent<VisionPopupMenuItem>();
        item.gameObject.AddComponent<Button>();
        item.transform.SetParent(menu.transform);
        var logo = new GameObject("logo").AddComponent<Image>();
        logo.transform.SetParent(item.transform);
        var label = new GameObject("label").AddComponent<Text>();
        label.transform.SetParent(item.transform);
        UiKit.Set(item, "logoImg", logo);
        UiKit.Set(item, "txtField", label);
        // The item template lives on the menu's private ds object, so it is set by reflection.
        var ds = UiKit.Get(menu, "ds");
        UiKit.Set(ds, "prefab", item);
        EngineLoop.RunFrame();
        Assert.False(menu.gameObject.activeSelf);

        int pasted = 0;
        VisionPopupMenu.DrawMenu(new[]
        {
            new popupmenudata { txt = "Paste", sortIndex = 2, action = () => pasted++ },
            new popupmenudata { txt = "Copy", sortIndex = 1 },
            new popupmenudata { txt = "Delete", sortIndex = 3, action = () => { }, disabled = true },
        }, false);

        Assert.True(menu.gameObject.activeSelf);
        // Three entries of 24 each plus 30 gives 102.
        Assert.Equal(24 * 3 + 30, ((RectTransform)menu.transform).sizeDelta.y);
        var shown = menu.GetComponentsInChildren<VisionPopupMenuItem>().OrderBy(i => i.transform.GetSiblingIndex()).ToArray();
        // sortIndex 1, 2 and 3 give Copy, Paste, Delete, whatever order they were passed in.
        Assert.Equal(new[] { "Copy", "Paste", "Delete" }, shown.Select(i => i.name));
        // Copy has no action and Delete is disabled, so only Paste is interactable.
        Assert.Equal(new[] { false, true, false }, shown.Select(i => i.GetComponent<Button>().interactable));
        // The entry with no action also has its label dimmed to alpha 0.65.
        Assert.Equal(0.65f, shown[0].GetComponentInChildren<Text>().color.a, 3);

        shown[1].GetComponent<Button>().onClick.Invoke();
        Assert.Equal(1, pasted);
        Assert.False(menu.gameObject.activeSelf);
        Assert.All(shown, i => Assert.False(i.gameObject.activeSelf));
        Object.Destroy(menu.gameObject);
    }
}
