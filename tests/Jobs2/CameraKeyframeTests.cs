using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class CameraKeyframeTests
{
    static readonly Type ConfigFile = typeof(Timeline_Camera).GetNestedType("CameraConfigFile", BindingFlags.NonPublic);

    static IList Flags(object config) => (IList)Jobs2Kit.Get(ConfigFile, "flags", config);

    [Fact]
    public void ANewProjectGetsAFlashKeyframeAtZeroFromThreeThreeThreeAndSavesIt()
    {
        Jobs2Kit.InitCache();
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        try
        {
            var config = Activator.CreateInstance(ConfigFile, true);
            var first = (Timeline_Camera.FlagsDetail)Assert.Single(Flags(config));
            Assert.Equal(CameraFlag.Flash, first.type);
            Assert.Equal(0f, first.time);
            Assert.Equal(Vector3.one * 3, first.position);
            // 相机看向原点
            Assert.True(Vector3.Angle(first.rotation * Vector3.forward, -Vector3.one) < 0.01f);

            var path = ((Vision.MovieDirector.VisionFile)config).Path;
            Assert.Equal("CameraGroups.json", Path.GetFileName(path));
            var read = (Timeline_Camera.FlagsDetail)Assert.Single(Flags(Activator.CreateInstance(ConfigFile, path)));
            Assert.Equal(first.position, read.position);
            Assert.Equal(first.rotation, read.rotation);
        }
        finally
        {
            UnityEngine.Object.DestroyImmediate(cam);
            Jobs2Kit.ClearCache();
        }
    }

    [Fact]
    public void ANewKeyframeKeepsAFifthOfASecondFromItsNeighbours()
    {
        var go = new GameObject("timeline camera");
        var timeline = go.AddComponent<Timeline_Camera>();
        var config = Activator.CreateInstance(ConfigFile, "none.json");
        Jobs2Kit.Set(ConfigFile, "flags", config, new System.Collections.Generic.List<Timeline_Camera.FlagsDetail>
        {
            new Timeline_Camera.FlagsDetail { time = 1 },
            new Timeline_Camera.FlagsDetail { time = 0 },
        });
        Jobs2Kit.Set(typeof(Timeline_Camera), "m_Config", timeline, config);
        foreach (var (mark, expected) in new[] { (0.05f, 0.2f), (0.9f, 0.8f), (1.1f, 1.2f), (1.5f, 1.5f) })
        {
            Jobs2Kit.Set(typeof(Timeline_Camera), "marktime", timeline, mark);
            Jobs2Kit.Call(typeof(Timeline_Camera), "checkMarkTimeForKnowFlags", timeline);
            Assert.Equal(expected, (float)Jobs2Kit.Get(typeof(Timeline_Camera), "marktime", timeline), 4);
        }
        UnityEngine.Object.DestroyImmediate(go);
    }
}
