using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Jobs4
{
    [Collection("UnityEngine loop")]
    public class LayerGraphicsTests
    {
        static CanvasLayerAnimator Layer(string name, List<GameObject> made, params VisionImageBehaviour[] images)
        {
            var layer = UiKit.Add<CanvasLayerCustom>(name);
            made.Add(layer.gameObject);
            typeof(ICanvasLayer).GetField("images", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(layer, new List<VisionImageBehaviour>(images));
            typeof(ICanvasLayer).GetField("texts", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(layer, new List<VisionTextBehaviour>());
            var animator = new CanvasLayerAnimator();
            Jobs0Kit.Call(animator, "SetCnavas", layer);
            return animator;
        }

        static VisionImageBehaviour Image(string name, int order, List<GameObject> made)
        {
            var image = UiKit.Add<VisionImageBehaviour>(name);
            made.Add(image.gameObject);
            if (order >= 0) typeof(VisionGraphicBehaviour).GetProperty("referenceClip").SetValue(image, new RawImageClip { HierarchyIndex = order });
            return image;
        }

        [Fact]
        public void TheGraphicsOfEveryPlayingLayerAreCollectedOnceAFrame()
        {
            Jobs2Kit.PutEditorData();
            Jobs2Kit.PrepareProject();
            var made = new List<GameObject>();
            var a = Image("a", 1, made);
            var b = Image("b", 0, made);
            var c = Image("c", 0, made);
            // 还没有片段的图形不算在内
            var unsaved = Image("unsaved", -1, made);
            var first = Layer("layer 1", made, a, unsaved, b);
            var second = Layer("layer 2", made, c);
            var register = typeof(Player).GetMethod("RegisterObject", BindingFlags.Static | BindingFlags.NonPublic);
            var unregister = typeof(Player).GetMethod("UnRegisterObject", BindingFlags.Static | BindingFlags.NonPublic);
            register.Invoke(null, new object[] { first });
            try
            {
                EngineLoop.RunFrame(0.02f);
                var graphics = (List<VisionGraphicBehaviour>)Jobs0Kit.CallOn(typeof(CanvasLayerUtil), null, "GetGraphics");
                Assert.Equal(new VisionGraphicBehaviour[] { b, a }, graphics);

                register.Invoke(null, new object[] { second });
                Assert.Same(graphics, Jobs0Kit.CallOn(typeof(CanvasLayerUtil), null, "GetGraphics"));
                Assert.Equal(2, graphics.Count);
                EngineLoop.RunFrame(0.02f);
                Jobs0Kit.CallOn(typeof(CanvasLayerUtil), null, "GetGraphics");
                Assert.Equal(new VisionGraphicBehaviour[] { b, a, c }, graphics);
            }
            finally
            {
                unregister.Invoke(null, new object[] { first });
                unregister.Invoke(null, new object[] { second });
                foreach (var go in made) Object.DestroyImmediate(go);
            }
        }
    }
}
