/*
 * Tests MD_GlobalLighting against a project generated from an empty project.json in a temp folder,
 * with a GameObject tagged root. Light is expected to return the same instance every time,
 * parented to root, with a directional main light that is also the scene sun. Restore is expected
 * to replace the project's GlobalLighting and reset the light's intensity and position.
 */
using System.IO;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class GlobalLightingTests
{
    [Fact]
    public void TheSunIsBuiltOnceUnderTheSceneRootAndRestoreGivesItAndTheProjectTheDefaultLight()
    {
        var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "project.json"), "{}");
        new FileHandlerMDProject().Generate(Path.Combine(dir, "project.json"));
        // The root is tagged before Light is first read, and the test expects the light to be
        // placed under it.
        var root = new GameObject("root") { tag = "root" };
        try
        {
            var lighting = MD_GlobalLighting.Light;
            Assert.Same(lighting, MD_GlobalLighting.Light);
            Assert.Same(root.transform, lighting.transform.parent);
            Assert.Equal(LightType.Directional, lighting.MainLight.type);
            Assert.Same(lighting.MainLight, RenderSettings.sun);

            lighting.MainLight.intensity = 5;
            lighting.MainLight.transform.position = new Vector3(9, 9, 9);
            var before = Vision.MovieDirector.Editor.Project.GlobalLighting;
            UiKit.Call(lighting, "Restore");
            var restored = Vision.MovieDirector.Editor.Project.GlobalLighting;
            Assert.NotSame(before, restored);
            Assert.Equal(restored.light.intensity, lighting.MainLight.intensity);
            Assert.Equal(new Vector3(0, 3, 0), lighting.MainLight.transform.position);
        }
        finally
        {
            // Object.Destroy only takes effect at the end of a frame, which is why a frame is run
            // after it.
            Object.Destroy(root);
            EngineLoop.RunFrame();
            Directory.Delete(dir, true);
        }
    }
}
