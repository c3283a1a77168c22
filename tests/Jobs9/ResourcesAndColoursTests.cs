using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Kit = Jobs5.Kit;

namespace Jobs9
{
    [Collection("UnityEngine loop")]
    public class ResourcesAndColoursTests
    {
        [Fact]
        public void TheAmbientRowSwitchesTheSceneToThreeColoursShowsThemAndWritesAPickedOneBack()
        {
            var (mode, sky, equator, ground) = (RenderSettings.ambientMode, RenderSettings.ambientSkyColor, RenderSettings.ambientEquatorColor, RenderSettings.ambientGroundColor);
            var go = new GameObject("ambient", typeof(RectTransform));
            try
            {
                go.SetActive(false);
                var drawer = go.AddComponent<GaldaNixDrawer_AmbientLighting>();
                UiKit.Set(drawer, "FieldText", UiKit.Add<Text>("title", go));
                var blocks = new System.Collections.Generic.List<HDRColorBlock>();
                foreach (var name in new[] { "sky", "ambient", "ground" })
                {
                    var row = UiKit.Add<GaldaNixDrawer_ColorHDR>(name, go);
                    blocks.Add(Kit.Put<HDRColorBlock>(row, "block"));
                    UiKit.Set(drawer, name, row);
                }
                go.SetActive(true);
                RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Skybox;
                RenderSettings.ambientSkyColor = new Color(2, 1, 0.5f);
                RenderSettings.ambientGroundColor = new Color(0.5f, 0.5f, 0.5f);
                // bound as the properties panel binds any drawer
                var property = new GaldaNix_AmbientTriHDR();
                ((TalbevikCor.PropertyDrawer)drawer).SetProperty(property);
                Assert.Same(property, drawer.Property);
                Assert.Equal(UnityEngine.Rendering.AmbientMode.Trilight, RenderSettings.ambientMode);
                Assert.Equal(new Color(1, 0.5f, 0.25f), blocks[0].HDRBase);
                Assert.Equal(1f, blocks[0].Intensity, 4);
                Assert.Equal(new Color(0.5f, 0.5f, 0.5f), blocks[2].HDRBase);
                Assert.Equal(0f, blocks[2].Intensity, 4);

                EngineLoop.RunFrame();
                blocks[2].HDRBase = Color.green;
                EngineLoop.RunFrame();
                Assert.Equal(Color.green, RenderSettings.ambientGroundColor);
                Assert.Equal(2f, RenderSettings.ambientSkyColor.r, 4);
            }
            finally
            {
                UnityEngine.Object.DestroyImmediate(go);
                (RenderSettings.ambientMode, RenderSettings.ambientSkyColor, RenderSettings.ambientEquatorColor, RenderSettings.ambientGroundColor) = (mode, sky, equator, ground);
            }
        }

        static bool Set(string method, Type type, ref object current, object value)
        {
            var m = Jobs2Kit.Type("SetPropertyUtilityExt").GetMethod(method);
            if (m.IsGenericMethodDefinition) m = m.MakeGenericMethod(type);
            var args = new[] { current, value };
            var changed = (bool)m.Invoke(null, args);
            current = args[0];
            return changed;
        }

        [Fact]
        public void AValueIsReplacedAndReportedChangedOnlyWhenItDiffers()
        {
            object colour = Color.red, size = new Vector2(1, 2), text = null;
            Assert.False(Set("SetColor", null, ref colour, new Color(1, 0, 0, 1)));
            Assert.True(Set("SetColor", null, ref colour, new Color(1, 0, 0, 0.999f)));
            Assert.Equal(0.999f, ((Color)colour).a);
            Assert.False(Set("SetStruct", typeof(Vector2), ref size, new Vector2(1, 2)));
            Assert.True(Set("SetStruct", typeof(Vector2), ref size, new Vector2(3, 2)));
            Assert.False(Set("SetClass", typeof(string), ref text, null));
            Assert.True(Set("SetClass", typeof(string), ref text, "a"));
            Assert.False(Set("SetClass", typeof(string), ref text, "a"));
            Assert.Equal("a", text);
        }

        [Fact]
        public void ResourceHashesAreDashedUpperHexAndRandomNamesUseOnlyTheGivenLetters()
        {
            var tools = Jobs2Kit.Type("InternalTools");
            Assert.Equal("A9-99-3E-36-47-06-81-6A-BA-3E-25-71-78-50-C2-6C-9C-D0-D8-9D",
                Kit.Call(tools, "Get_SHA1", System.Text.Encoding.ASCII.GetBytes("abc")));
            var name = (string)Kit.Call(tools, "RandonString", 40, "xy");
            Assert.Matches("^[xy]{40}$", name);
            Assert.Matches("^[a-zA-Z0-9]{12}$", (string)Kit.Call(tools, "RandonString", 12, "qwertyuiopasdfghjklzxcvbnmQWERTYUIOPASDFGHJKLZXCVBNM0123456789"));
        }

        [Fact]
        public void TheSpriteHolderHidesItsImagesAndHandsOutTheOneNamedExactly()
        {
            var go = new GameObject("sprites", typeof(RectTransform));
            try
            {
                go.SetActive(false);
                var holder = go.AddComponent<SingleInstanceSpriteHolder>();
                var field = typeof(SingleInstanceSpriteHolder).GetField("Items", BindingFlags.Instance | BindingFlags.NonPublic);
                var items = Array.CreateInstance(field.FieldType.GetElementType(), 2);
                var images = new[] { UiKit.Add<Image>("lock", go), UiKit.Add<Image>("eye", go) };
                for (int i = 0; i < 2; i++)
                {
                    object pair = items.GetValue(i);
                    Kit.Set(pair, "ItemName", images[i].name);
                    Kit.Set(pair, "Image", images[i]);
                    items.SetValue(pair, i);
                }
                field.SetValue(holder, items);
                go.SetActive(true);
                EngineLoop.RunFrame();
                Assert.Same(holder, SingleInstanceSpriteHolder.Singleton);
                Assert.False(images[0].gameObject.activeSelf || images[1].gameObject.activeSelf);
                Assert.Same(images[1], holder.GetInstance("eye"));
                Assert.Null(holder.GetInstance("Eye"));
            }
            finally { UnityEngine.Object.DestroyImmediate(go); }
            Assert.Null(SingleInstanceSpriteHolder.Singleton);
        }

        [Fact]
        public void TheDefaultScreenObjectFactoryIsTheOneInTheSceneOrNone()
        {
            Assert.Null(w2sResourcesFactoryUtil.GetDefaultFactory());
            var go = new GameObject("factories");
            try
            {
                var util = go.AddComponent<w2sResourcesFactoryUtil>();
                var factory = ScriptableObject.CreateInstance(Jobs2Kit.Type("w2sResourcesFactoryDefault"));
                UiKit.Set(util, "defaultFactory", factory);
                Assert.Same(factory, w2sResourcesFactoryUtil.GetDefaultFactory());
            }
            finally { UnityEngine.Object.DestroyImmediate(go); }
            Assert.Null(w2sResourcesFactoryUtil.GetDefaultFactory());
        }

        [Fact]
        public void ANewCanvasLayerIsCopiedFromTheNamedBuiltInOrElseTheDefault()
        {
            Jobs2Kit.PutEditorData();
            var data = Resources.Load("Data/Data");
            var named = (UnityEngine.Object[])Kit.Get(data, "NamedAssets");
            var map = ScriptableObject.CreateInstance<CanvasLayerBuiltInMap>();
            map.name = "canvaslayerprefabs";
            var fallback = new GameObject("plain layer").AddComponent<CanvasLayerCustom>();
            var text = new GameObject("text layer").AddComponent<CanvasLayerCustom>();
            try
            {
                map.fallback = fallback;
                var pairType = typeof(CanvasLayerBuiltInMap).GetNestedType("pair", BindingFlags.NonPublic);
                var pairs = Array.CreateInstance(pairType, 1);
                var pair = Activator.CreateInstance(pairType, true);
                Kit.Set(pair, "name", "text");
                Kit.Set(pair, "prefab", text);
                pairs.SetValue(pair, 0);
                Kit.Set(map, "builtin", pairs);
                var all = new UnityEngine.Object[named.Length + 1];
                named.CopyTo(all, 0);
                all[named.Length] = map;
                Kit.Set(data, "NamedAssets", all);

                var factory = new CanvasLayerFactory().GetFactory("text");
                Assert.Same(text, factory.GetCanvasLayer("text"));
                Assert.Same(fallback, factory.GetCanvasLayer("chart"));
                Assert.Same(fallback, factory.GetCanvasLayer());
                UnityEngine.Object.DestroyImmediate(text.gameObject);
                Assert.Same(fallback, factory.GetCanvasLayer("text"));
            }
            finally
            {
                Kit.Set(data, "NamedAssets", named);
                UnityEngine.Object.DestroyImmediate(fallback.gameObject);
                if (text) UnityEngine.Object.DestroyImmediate(text.gameObject);
            }
        }
    }
}
