/*
 * Reaches the private nested CameraConfigFile of Timeline_Camera through reflection. A config made
 * with the parameterless constructor, with a main camera and a temp cache present, is expected to
 * hold a single Flash keyframe at time 0 at (3,3,3). It is saved to CameraGroups.json and read
 * back through the path constructor. The second test checks how checkMarkTimeForKnowFlags moves a
 * mark time that sits too close to a keyframe.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class CameraKeyframeTests
{
    /// <summary>
    /// BindingFlags.NonPublic is needed to find a nested type that is not public; the type is
    /// looked up once for the class.
    /// </summary>
    static readonly Type ConfigFile = typeof(Timeline_Camera).GetNestedType("CameraConfigFile", BindingFlags.NonPublic);

    static IList Flags(object config) => (IList)UiKit.Get(config, "flags");

    [Fact]
    public void ANewProjectGetsAFlashKeyframeAtZeroFromThreeThreeThreeAndSavesIt()
    {
        var work = new TempWorkCache();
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
            // The path constructor loads from the file, so a single equal flag shows the
            // parameterless constructor wrote it.
            var read = (Timeline_Camera.FlagsDetail)Assert.Single(Flags(Activator.CreateInstance(ConfigFile, path)));
            Assert.Equal(first.position, read.position);
            Assert.Equal(first.rotation, read.rotation);
        }
        finally
        {
            UnityEngine.Object.DestroyImmediate(cam);
            work.Dispose();
        }
    }

    [Fact]
    public void ANewKeyframeKeepsAFifthOfASecondFromItsNeighbours()
    {
        var go = new GameObject("timeline camera");
        var timeline = go.AddComponent<Timeline_Camera>();
        // none.json is only a name; the flags are set directly after this.
        var config = Activator.CreateInstance(ConfigFile, "none.json");
        UiKit.Set(config, "flags", new System.Collections.Generic.List<Timeline_Camera.FlagsDetail>
        {
            new Timeline_Camera.FlagsDetail { time = 1 },
            new Timeline_Camera.FlagsDetail { time = 0 },
        });
        UiKit.Set(timeline, "m_Config", config);
        // Keyframes are at 0 and 1: 0.05 is within 0.2 of 0 and moves to 0.2, 0.9 moves to 0.8,
        // 1.1 moves to 1.2, and 1.5 is clear of both and stays.
        foreach (var (mark, expected) in new[] { (0.05f, 0.2f), (0.9f, 0.8f), (1.1f, 1.2f), (1.5f, 1.5f) })
        {
            UiKit.Set(timeline, "marktime", mark);
            UiKit.Call(timeline, "checkMarkTimeForKnowFlags");
            Assert.Equal(expected, (float)UiKit.Get(timeline, "marktime"), 4);
        }
        UnityEngine.Object.DestroyImmediate(go);
    }
}
