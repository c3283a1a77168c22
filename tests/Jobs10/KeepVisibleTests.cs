using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Jobs10
{
    [Collection("UnityEngine loop")]
    public class KeepVisibleTests
    {
        [Fact]
        public void AKeepVisibleStepFindsItsGraphicByIdAmongThePlayingLayersAndShowsItAgain()
        {
            const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic;
            Jobs2Kit.PutEditorData();
            Jobs2Kit.PrepareProject();
            var layer = UiKit.Add<CanvasLayerCustom>("layer");
            var image = UiKit.Add<VisionImageBehaviour>("image", layer.gameObject);
            typeof(VisionGraphicBehaviour).GetProperty("referenceClip").SetValue(image, new RawImageClip { GUID = "kept" });
            typeof(ICanvasLayer).GetField("images", Any).SetValue(layer, new List<VisionImageBehaviour> { image });
            typeof(ICanvasLayer).GetField("texts", Any).SetValue(layer, new List<VisionTextBehaviour>());
            var animator = new CanvasLayerAnimator();
            UiKit.Call(animator, "SetCnavas", layer);
            typeof(Player).GetMethod("RegisterObject", Any).Invoke(null, new object[] { animator });
            try
            {
                EngineLoop.RunFrame(0.02f);
                image.gameObject.SetActive(false);
                new icanim_KeepVisible("kept", 1, 3).Seek(2);
                Assert.True(image.gameObject.activeSelf);
            }
            finally
            {
                typeof(Player).GetMethod("UnRegisterObject", Any).Invoke(null, new object[] { animator });
                Object.DestroyImmediate(layer.gameObject);
            }
        }
    }
}
