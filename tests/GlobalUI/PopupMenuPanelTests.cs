/*
 * Checks that the panel menu stacks groups of entries down its container, with a divider line
 * between groups, and sizes itself to fit them. The item and line templates are private static
 * fields of ActivedMenuGUI, so the test sets them by reflection. It must clear them again
 * afterwards, because every later menu would reuse them. A pointer-down followed by a click on an
 * entry runs that entry's action once, and the menu is destroyed by the next frame.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class PopupMenuPanelTests
{
    static readonly FieldInfo itemPrefab = typeof(ActivedMenuGUI).GetField("itemPrefab", BindingFlags.NonPublic | BindingFlags.Static);
    static readonly FieldInfo linePrefab = typeof(ActivedMenuGUI).GetField("linePrefab", BindingFlags.NonPublic | BindingFlags.Static);

    /// <summary>
    /// Builds an item template whose private label, command, hover, expand and icon fields point at
    /// child graphics.
    /// </summary>
    static ActivedMenuItemGUI ItemPrefab(GameObject parent)
    {
        var item = UiKit.Add<ActivedMenuItemGUI>("item", parent);
        UiKit.Set(item, "txtLabel", UiKit.Add<Text>("label", item.gameObject));
        UiKit.Set(item, "cmdLabel", UiKit.Add<Text>("cmd", item.gameObject));
        UiKit.Set(item, "hoverStateGraphic", UiKit.Add<Image>("hover", item.gameObject));
        UiKit.Set(item, "expandStateGraphic", UiKit.Add<Image>("expand", item.gameObject));
        UiKit.Set(item, "iconField", UiKit.Add<Image>("icon", item.gameObject));
        return item;
    }

    [Fact]
    public void GroupsAreStackedDownTheMenuWithALineBetweenAndAQuickClickOnAnEntryRunsItAndClosesTheMenu()
    {
        var templates = new GameObject("templates", typeof(RectTransform));
        var menu = UiKit.Add<ActivedMenuGUI>("menu");
        try
        {
            // The inactive parent keeps the templates from being shown or updated while they act
            // as prefabs.
            templates.SetActive(false);
            itemPrefab.SetValue(null, ItemPrefab(templates));
            linePrefab.SetValue(null, UiKit.Add<ActivedMenuLineGUI>("line", templates));
            var container = UiKit.Add<RectTransform>("container", menu.gameObject);
            UiKit.Set(menu, "container", container);
            int ran = 0;
            ActivedMenuData Entry(string name) => new ActivedMenuData { Name = name, onClick = () => ran++ };
            menu.DrawMenu(new[]
            {
                new[] { Entry("复制"), Entry("粘贴") },
                new[] { Entry("删除"), Entry("锁定"), Entry("重命名") },
            });

            // The expected height is 2*7 + 5*22 + 6 = 130, one term for each kind of row drawn.
            Assert.Equal(2 * 7 + 5 * 22 + 6, menu.Rect.sizeDelta.y);
            var rows = Enumerable.Range(0, container.childCount).Select(i => (RectTransform)container.GetChild(i)).ToArray();
            // Entry rows step down 22 apiece and the divider 7: -22, -44, then the line at -51,
            // then -73, -95, -117.
            Assert.Equal(new[] { -22f, -44f, -51f, -73f, -95f, -117f }, rows.Select(r => r.anchoredPosition.y));
            Assert.NotNull(rows[2].GetComponent<ActivedMenuLineGUI>());
            var delete = rows[3].GetComponent<ActivedMenuItemGUI>();
            Assert.Equal("删除", delete.GetComponentsInChildren<Text>().First(t => t.name == "label").text);

            delete.OnPointerDown(UiKit.Pointer());
            delete.OnPointerClick(UiKit.Pointer());
            Assert.Equal(1, ran);
            EngineLoop.RunFrame();
            // Unity's == reports a destroyed object as null, so this shows the menu removed
            // itself.
            Assert.True(menu == null);
        }
        finally
        {
            itemPrefab.SetValue(null, null);
            linePrefab.SetValue(null, null);
            // The bool check is false once the menu is destroyed, so only a surviving menu is
            // destroyed here.
            if (menu) Object.DestroyImmediate(menu.gameObject);
            Object.DestroyImmediate(templates);
        }
    }
}
