using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Jobs4
{
    [Collection("UnityEngine loop")]
    public class CanvasLayerShowHideTests
    {
        [Fact]
        public void ALayerStaysHiddenOutsideItsShowAndHideClipsAndVisibleBetweenThem()
        {
            Jobs2Kit.PutEditorData();
            Jobs2Kit.PrepareProject();
            var panel = Jobs4Kit.TimelinePanel();
            var layer = UiKit.Add<CanvasLayerCustom>("layer");
            try
            {
                typeof(ICanvasLayer).GetField("images", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(layer, new List<VisionImageBehaviour>());
                typeof(ICanvasLayer).GetField("texts", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(layer, new List<VisionTextBehaviour>());
                var animator = new CanvasLayerAnimator();
                Jobs0Kit.Call(animator, "SetCnavas", layer);
                var show = new ICanvasAnimate { StartTime = 2, Length = 1 };
                var hide = new ICanvasAnimate { StartTime = 5, Length = 1 };
                Jobs0Kit.Call(animator, "SetCnavasAnimate", hide, show);
                Assert.True(Player.CaptureMaxLength > 6);

                animator.Seek(1f);
                Assert.False(layer.gameObject.activeSelf);
                animator.Seek(4f);
                Assert.True(layer.gameObject.activeSelf);
                animator.Seek(Player.CaptureMaxLength - 0.5f);
                Assert.False(layer.gameObject.activeSelf);
            }
            finally
            {
                Object.DestroyImmediate(layer.gameObject);
                Object.DestroyImmediate(panel.gameObject);
            }
        }
    }
}
