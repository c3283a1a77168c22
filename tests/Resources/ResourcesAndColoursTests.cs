/*
 * Tests drawer rows, resource helpers, the sprite holder and the canvas layer factory by wiring
 * components through the UiKit and FrameKit helpers and then checking global state. Each test
 * changes shared Unity state, such as RenderSettings, a static singleton or the Data asset's
 * NamedAssets array. A finally block puts that state back so later tests in the "UnityEngine loop"
 * collection see it unchanged. Objects are built inactive and switched on only after their
 * serialized fields are set, so their start-up code sees a complete setup.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[Collection("UnityEngine loop")]
public class ResourcesAndColoursTests
{
    [Fact]
    public void TheAmbientRowSwitchesTheSceneToThreeColoursShowsThemAndWritesAPickedOneBack()
    {
        // RenderSettings is global, so all four ambient values are captured here and written back
        // in finally; without that, later tests would run with this test's colours.
        var (mode, sky, equator, ground) = (RenderSettings.ambientMode, RenderSettings.ambientSkyColor, RenderSettings.ambientEquatorColor, RenderSettings.ambientGroundColor);
        var go = new GameObject("ambient", typeof(RectTransform));
        try
        {
            // The object stays inactive while fields are set by reflection, so the drawer's
            // start-up code only runs once the three rows and the title text exist.
            go.SetActive(false);
            var drawer = go.AddComponent<GaldaNixDrawer_AmbientLighting>();
            UiKit.Set(drawer, "FieldText", UiKit.Add<Text>("title", go));
            var blocks = new System.Collections.Generic.List<HDRColorBlock>();
            // These names are the drawer's field names. The order also fixes the blocks list:
            // index 0 is sky, 1 is the equator ("ambient") and 2 is ground.
            foreach (var name in new[] { "sky", "ambient", "ground" })
            {
                var row = UiKit.Add<GaldaNixDrawer_ColorHDR>(name, go);
                blocks.Add(FrameKit.Put<HDRColorBlock>(row, "block"));
                UiKit.Set(drawer, name, row);
            }
            go.SetActive(true);
            // The scene starts in Skybox mode with an HDR sky. The binding below is expected to
            // switch the mode to Trilight and to read these colours into the rows.
            RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Skybox;
            RenderSettings.ambientSkyColor = new Color(2, 1, 0.5f);
            RenderSettings.ambientGroundColor = new Color(0.5f, 0.5f, 0.5f);
            // bound as the properties panel binds any drawer
            var property = new GaldaNix_AmbientTriHDR();
            ((TalbevikCor.PropertyDrawer)drawer).SetProperty(property);
            Assert.Same(property, drawer.Property);
            Assert.Equal(UnityEngine.Rendering.AmbientMode.Trilight, RenderSettings.ambientMode);
            // Worked example: the sky (2, 1, 0.5) is expected as base (1, 0.5, 0.25) with
            // intensity 1, that is the colour halved once. The ground (0.5, 0.5, 0.5) is below 1,
            // so it is expected unchanged with intensity 0.
            Assert.Equal(new Color(1, 0.5f, 0.25f), blocks[0].HDRBase);
            Assert.Equal(1f, blocks[0].Intensity, 4);
            Assert.Equal(new Color(0.5f, 0.5f, 0.5f), blocks[2].HDRBase);
            Assert.Equal(0f, blocks[2].Intensity, 4);

            // One frame runs before the edit and one after it, so the ground block change is
            // picked up during a frame update and written back to RenderSettings.
            EngineLoop.RunFrame();
            blocks[2].HDRBase = Color.green;
            EngineLoop.RunFrame();
            Assert.Equal(Color.green, RenderSettings.ambientGroundColor);
            // The sky keeps its HDR red of 2, so writing the ground colour back must not
            // round-trip or clamp the other two colours.
            Assert.Equal(2f, RenderSettings.ambientSkyColor.r, 4);
        }
        finally
        {
            Object.DestroyImmediate(go);
            (RenderSettings.ambientMode, RenderSettings.ambientSkyColor, RenderSettings.ambientEquatorColor, RenderSettings.ambientGroundColor) = (mode, sky, equator, ground);
        }
    }

    [Fact]
    public void ResourceHashesAreDashedUpperHexAndRandomNamesUseOnlyTheGivenLetters()
    {
        // InternalTools is reached only by its type name, and its static methods are called by
        // name through reflection.
        var tools = UiKit.Type("InternalTools");
        // The digest of the ASCII bytes is expected as 20 upper-case hex pairs joined by dashes.
        Assert.Equal("A9-99-3E-36-47-06-81-6A-BA-3E-25-71-78-50-C2-6C-9C-D0-D8-9D",
            UiKit.Call(tools, "Get_SHA1", System.Text.Encoding.ASCII.GetBytes("abc")));
        // A 40-character result may contain only the letters of the given alphabet, here x and y.
        Assert.Matches("^[xy]{40}$", (string)UiKit.Call(tools, "RandonString", 40, "xy"));
    }

    [Fact]
    public void TheSpriteHolderHidesItsImagesAndHandsOutTheOneNamedExactly()
    {
        var go = new GameObject("sprites", typeof(RectTransform));
        try
        {
            go.SetActive(false);
            var holder = go.AddComponent<SingleInstanceSpriteHolder>();
            // Items is a private array. Its element type is read by reflection so the test can
            // build one without naming that type.
            var field = typeof(SingleInstanceSpriteHolder).GetField("Items", BindingFlags.Instance | BindingFlags.NonPublic);
            var items = Array.CreateInstance(field.FieldType.GetElementType(), 2);
            var images = new[] { UiKit.Add<Image>("lock", go), UiKit.Add<Image>("eye", go) };
            for (int i = 0; i < 2; i++)
            {
                // If the element type is a value type, GetValue returns a boxed copy, so the
                // edited copy must be stored back with SetValue or the changes are lost.
                object pair = items.GetValue(i);
                UiKit.Set(pair, "ItemName", images[i].name);
                UiKit.Set(pair, "Image", images[i]);
                items.SetValue(pair, i);
            }
            field.SetValue(holder, items);
            go.SetActive(true);
            EngineLoop.RunFrame();
            Assert.Same(holder, SingleInstanceSpriteHolder.Singleton);
            // Once active, the holder is expected to register itself as Singleton and hide every
            // image it holds.
            Assert.False(images[0].gameObject.activeSelf || images[1].gameObject.activeSelf);
            Assert.Same(images[1], holder.GetInstance("eye"));
            // Lookup is by exact name, so "Eye" finds nothing even though "eye" exists.
            Assert.Null(holder.GetInstance("Eye"));
        }
        finally { Object.DestroyImmediate(go); }
        // Destroying the holder is expected to clear the static Singleton, so the next test starts
        // without a stale instance.
        Assert.Null(SingleInstanceSpriteHolder.Singleton);
    }

    [Fact]
    public void ANewCanvasLayerIsCopiedFromTheNamedBuiltInOrElseTheDefault()
    {
        // Puts the editor Data asset in place so Resources.Load can find it. Its NamedAssets array
        // is the place where the factory is expected to look up the map named
        // "canvaslayerprefabs".
        EditorMainKit.PutEditorData();
        var data = Resources.Load("Data/Data");
        var named = (UnityEngine.Object[])UiKit.Get(data, "NamedAssets");
        var map = ScriptableObject.CreateInstance<CanvasLayerBuiltInMap>();
        map.name = "canvaslayerprefabs";
        var fallback = new GameObject("plain layer").AddComponent<CanvasLayerCustom>();
        var text = new GameObject("text layer").AddComponent<CanvasLayerCustom>();
        try
        {
            map.fallback = fallback;
            // The map's pair type is a private nested type, so it is created with Activator and
            // its name and prefab fields are filled by reflection.
            var pairType = typeof(CanvasLayerBuiltInMap).GetNestedType("pair", BindingFlags.NonPublic);
            var pairs = Array.CreateInstance(pairType, 1);
            var pair = Activator.CreateInstance(pairType, true);
            UiKit.Set(pair, "name", "text");
            UiKit.Set(pair, "prefab", text);
            pairs.SetValue(pair, 0);
            UiKit.Set(map, "builtin", pairs);
            // The map is appended to a new copy of the array. The saved original is restored in
            // finally, so the added map does not outlive this test.
            UiKit.Set(data, "NamedAssets", named.Concat(new[] { map }).ToArray());

            var factory = new CanvasLayerFactory().GetFactory("text");
            Assert.Same(text, factory.GetCanvasLayer("text"));
            // An unknown name and a call with no name both fall back to the default layer.
            Assert.Same(fallback, factory.GetCanvasLayer("chart"));
            Assert.Same(fallback, factory.GetCanvasLayer());
            // After the "text" prefab is destroyed, Unity's null check makes its entry count as
            // missing, so the lookup is expected to fall back too.
            Object.DestroyImmediate(text.gameObject);
            Assert.Same(fallback, factory.GetCanvasLayer("text"));
        }
        finally
        {
            UiKit.Set(data, "NamedAssets", named);
            Object.DestroyImmediate(fallback.gameObject);
            if (text) Object.DestroyImmediate(text.gameObject);
        }
    }
}
