/*
 * Covers the property panel and its drawers, SVG arrow shapes and their config strings, toggle and
 * button groups, the alignment setting, reflection-based property rows, the control box's
 * app-state check and the asset browser's search. Most tests build their objects with UiKit, wire
 * private fields by name, and step the engine loop where a component needs a frame to start.
 */
using System;
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The property panel, menus and shapes of the editor, driven through the project's own classes.
[Collection("UnityEngine loop")]
public class GlobalUiTests
{
    /// <summary>
    /// Counts how many times the panel activates and deactivates it, and returns whatever
    /// Properties holds.
    /// </summary>
    private class Provider : IPropertiesProvider
    {
        public IProperty[] Properties;
        public int Actived, Deactived;
        public string PannelIdentity => "test provider";
        public IProperty[] GetProperties() => Properties;
        public void OnPropertiesPanelActive() => Actived++;
        public void OnPropertiesPanelDeactive() => Deactived++;
    }

    [Fact]
    public void ButtonPropertyTakesANewActionThroughItsValueAndRefusesOtherValues()
    {
        int first = 0, second = 0;
        var button = new GaldaNix_Button(() => first++) { FieldName = "run" };

        // A value that is not an Action is ignored, so the first action still runs here.
        button.Value = "not an action";
        button.Action();
        button.Value = (Action)(() => second++);
        button.Action();

        Assert.Equal(1, first);
        Assert.Equal(1, second);
        // Reading Value gives null even after an Action has been set through it.
        Assert.Null(button.Value);
    }

    [Fact]
    public void PanelDrawsEachPropertyWithItsRegisteredDrawerAndTheDrawerRunsTheButton()
    {
        var prefab = UiKit.Add<GaldaNixDrawer_Button>("button drawer");
        var btn = UiKit.Add<Button>("btn", prefab.gameObject);
        var label = UiKit.Add<Text>("label", prefab.gameObject);
        var caption = UiKit.Add<Text>("caption", prefab.gameObject);
        UiKit.Set(prefab, "btn", btn);
        UiKit.Set(prefab, "btnText", caption);
        UiKit.Set(prefab, "FieldText", label);
        var panel = UiKit.Add<DynamicPropertiesDrawer>("properties");
        // The button drawer is registered under the type name "method", and exactly one button
        // drawer is expected to be drawn for the provider.
        panel.AddPropertiesPrefab(new[] { new DynamicPropertiesDrawer.Pair { Type = "method", Drawer = prefab } });
        int clicked = 0;
        var property = new GaldaNix_Button(() => clicked++) { FieldName = "重置", ButtonText = "确定" };
        var provider = new Provider { Properties = new IProperty[] { property, new GaldaNix_Time() } };

        panel.SetOn(provider);
        EngineLoop.RunFrame();
        var drawn = panel.GetComponentsInChildren<GaldaNixDrawer_Button>().Single();
        drawn.GetComponentsInChildren<Button>().Single().onClick.Invoke();

        // The label comes from FieldName and the caption from ButtonText.
        Assert.Equal("重置", drawn.GetComponentsInChildren<Text>().First(t => t.name == "label").text);
        Assert.Equal("确定", drawn.GetComponentsInChildren<Text>().First(t => t.name == "caption").text);
        Assert.Equal(1, clicked);
        Assert.Equal(1, provider.Actived);
        Assert.Equal("test provider", DynamicPropertiesDrawer.LastActiveIdentity);

        // Passing null deactivates the previous provider.
        panel.SetOn(null);
        Assert.Equal(1, provider.Deactived);
    }

    [Fact]
    public void TriAxisArrowKeepsItsConfigAndAPartThatDoesNotParseKeepsItsOldValue()
    {
        var arrow = new SvgShape_TriAxisArrow(100, 100, new StrokeStyle());

        arrow.SetConfig("5 6 7");
        // "x" does not parse, so the first value stays 5 while the other two become 8 and 9.
        arrow.SetConfig("x 8 9");

        Assert.Equal("5 8 9", arrow.GetConfig());
    }

    [Fact]
    public void DownArrowIsAWellFormedSvgWhoseTipReachesItsHeight()
    {
        var arrow = new SvgShape_DownArrow(100, 200, new StrokeStyle { Width = 2 });

        var doc = new XmlDocument();
        doc.LoadXml(arrow.ToString());
        // Each point is "x,y", and only the y after the comma is kept.
        var points = doc.GetElementsByTagName("polygon")[0].Attributes["points"].Value
            .Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(p => float.Parse(p.Split(',')[1])).ToArray();

        // The width is the shape's 100 plus the stroke width of 2.
        Assert.Equal("102", doc.DocumentElement.GetAttribute("width"));
        Assert.Equal(7, points.Length);
        // The polygon has seven points, and its largest y, the tip, reaches 200, the full height.
        Assert.Equal(200f, points.Max());
    }

    [Fact]
    public void AlignmentIsTheFirstToggleOnAndSettingItInCodeRaisesNoEvent()
    {
        var setting = UiKit.Add<ScreenAreaTextAlignSetting>("align");
        var toggles = new[] { UiKit.Add<Toggle>("left"), UiKit.Add<Toggle>("center"), UiKit.Add<Toggle>("right") };
        UiKit.Set(setting, "toggles", toggles);
        // This frame runs before any listener is added, so nothing raised during start-up is
        // counted.
        EngineLoop.RunFrame();
        int raised = 0;
        setting.OnValueWasSet.AddListener(() => raised++);

        // Switching a toggle on raises OnValueWasSet once and sets Right.
        toggles[2].isOn = true;
        Assert.Equal(VisionTextAlignment.Right, setting.Alignment);
        // Setting the alignment in code turns the right toggle off and raises nothing, so the
        // count stays at 1.
        setting.SetAlignment(VisionTextAlignment.Center);

        Assert.Equal(VisionTextAlignment.Center, setting.Alignment);
        Assert.False(toggles[2].isOn);
        Assert.Equal(1, raised);
    }

    [Fact]
    public void ToggleGroupKeepsOneOnAndReportsTheToggleEvenWhenSwitchingOffIsUndone()
    {
        var root = new GameObject("group", typeof(RectTransform));
        var a = UiKit.Add<Toggle>("a", root);
        var b = UiKit.Add<Toggle>("b", root);
        var group = root.AddComponent<CustomToggleGroup>();
        var reported = new System.Collections.Generic.List<string>();
        group.OnToggleChanged.AddListener(t => reported.Add(t.name));

        b.isOn = true;
        // The group undoes switching its last toggle off, so b stays on, yet both changes are
        // reported.
        b.isOn = false;

        Assert.False(a.isOn);
        Assert.True(b.isOn);
        Assert.Equal(new[] { "b", "b" }, reported);
    }

    [Fact]
    public void ToggleButtonsTintTheClickedButtonAndReportItsName()
    {
        var root = new GameObject("buttons", typeof(RectTransform));
        var buttons = new[] { UiKit.Add<Button>("move", root), UiKit.Add<Button>("rotate", root) };
        foreach (var b in buttons) b.targetGraphic = b.gameObject.AddComponent<Image>();
        // The root stays inactive while wiring, so the group starts with its buttons and colours
        // already set.
        root.SetActive(false);
        var group = root.AddComponent<ToggleButtons>();
        UiKit.Set(group, "Buttons", buttons);
        UiKit.Set(group, "Actived", Color.green);
        UiKit.Set(group, "Disabled", Color.grey);
        var reported = new System.Collections.Generic.List<string>();
        group.OnValueChanged.AddListener(reported.Add);
        root.SetActive(true);

        buttons[1].onClick.Invoke();

        Assert.Same(buttons[1], group.Current);
        Assert.Equal(Color.grey, buttons[0].image.color);
        Assert.Equal(Color.green, buttons[1].image.color);
        // "move" is reported on activation, before any click, and "rotate" is reported for the
        // click.
        Assert.Equal(new[] { "move", "rotate" }, reported);
    }

    /// <summary>
    /// Two members are marked and one is not; hidden must not become a row.
    /// </summary>
    private class Visible
    {
        [GaldaNixVisible(title = "速度")] public float speed;
        [GaldaNixVisible] public string Label { get; set; }
        public int hidden;
    }

    [Fact]
    public void MarkedMembersBecomeTextRowsFieldsFirstTitledByTheirAttributeOrName()
    {
        var rows = GaldaNixUtil.GetProperties(new Visible()).Cast<Property>().ToArray();

        // The field comes before the property. The attribute's title names the first row, and the
        // member's own name names the second.
        Assert.Equal(new[] { "速度", "Label" }, rows.Select(r => r.FieldName));
        Assert.All(rows, r => Assert.IsType<GaldaNix_Text>(r));
    }

    [Fact]
    public void ShapeModuleRebuildsTheSameShapeWithItsConfig()
    {
        var arrow = new SvgShape_TriAxisArrow(120, 80, new StrokeStyle { Width = 3 });
        arrow.SetConfig("10 20 5");

        // The round trip through the module must give the same type and the same SVG text, so the
        // config "10 20 5" is carried over.
        var copy = arrow.GetVGModule().ToSVG();

        Assert.IsType<SvgShape_TriAxisArrow>(copy);
        Assert.Equal(arrow.ToString(), copy.ToString());
    }

    [Fact]
    public void ControlBoxShowsItsRootOnlyWhileTheAppManagesTemplates()
    {
        var box = UiKit.Add<VisionControlBoxGlobal>("control box");
        var root = new GameObject("root");
        UiKit.Set(box, "root", root);
        // The app state is static, so it is saved here and put back in the finally block.
        var state = VisionApp.AppState;
        try
        {
            VisionApp.AppState = ApplicationState.Edit;
            EngineLoop.RunFrame(0.1f);
            // In Edit the root is hidden, and in TmpManage it is shown.
            Assert.False(root.activeSelf);

            VisionApp.AppState = ApplicationState.TmpManage;
            EngineLoop.RunFrame(0.1f);
            Assert.True(root.activeSelf);
        }
        finally
        {
            VisionApp.AppState = state;
            UnityEngine.Object.DestroyImmediate(box.gameObject);
        }
    }

    [Fact]
    public void TypingInTheBrowsersSearchFieldHidesAssetsNamingNoKeywordAndPutsBestMatchesFirst()
    {
        var window = UiKit.Add<VisionAssetBrowserWindow>("asset browser");
        var content = new GameObject("content", typeof(RectTransform));
        var ds = UiKit.Get(window, "ds");
        UiKit.Set(ds, "prefab", UiKit.Add<VisionAssetPreview>("prefab", content));
        var searchObject = new GameObject("search", typeof(RectTransform));
        // The search object stays inactive while its input is set.
        searchObject.SetActive(false);
        var input = UiKit.Add<InputField>("input", searchObject);
        UiKit.Set(searchObject.AddComponent<VisionSearchField>(), "input", input);
        searchObject.SetActive(true);
        UiKit.Set(window, "searchField", searchObject.GetComponent<VisionSearchField>());
        EngineLoop.RunFrame();
        // alreadyDisplay is read through reflection after the first frame and then filled by hand
        // with three previews.
        var shown = (System.Collections.Generic.List<VisionAssetPreview>)ds.GetType().GetField("alreadyDisplay").GetValue(ds);
        foreach (var n in new[] { "rock", "oak", "oak tree" }) shown.Add(UiKit.Add<VisionAssetPreview>(n, content));

        // The results show that the surrounding spaces and the comma still yield the two keywords
        // oak and tree.
        input.text = " oak,tree ";

        Assert.False(shown.Single(p => p.name == "rock").gameObject.activeSelf);
        // "oak tree" names both keywords, "oak" names one and "rock" names none, which gives this
        // order; rock stays in the list but is hidden.
        Assert.Equal(new[] { "oak tree", "oak", "rock" }, shown.Select(p => p.name));
        // Child 0 of content is the prefab made first, so the best match sits at index 1.
        Assert.Equal("oak tree", content.transform.GetChild(1).name);
    }
}
