using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public partial class StartTests
{
    // In the started editor the sun's select button shows the lighting rows: a height, a direction and a colour typed
    // there light the sun; an item of the skybox panel, listed from the skybox library, puts its skybox on.
    [Fact]
    public void TheSunsRowsLightItAndASkyboxItemPutsItsSkyOn()
    {
        using (var server = new ResourceStandIn("fsv.skybox/夜/night.bundle=night sky", "fsv.skybox/昼/day.bundle=day sky", "fsv.1/夜/night.bundle=night sky"))
        {
            Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "(40.00, 120.00, 0.00) RGBA(1.000, 0.000, 0.000, 1.000)", "day night", "night" },
                InOwnDomain<LightingProbe>(probe => probe.Run(server.Folder)));
        }
    }

    public class LightingProbe : StartProbe
    {
        public string[] Run(string folder)
        {
            VisionStart.SetUp();
            Frames(90);
            ((Button)UiKit.Get(Object.FindObjectOfType<Editor3D_SunControl>(), "selectCtrl")).onClick.Invoke();
            Frames(2);
            var rows = Object.FindObjectOfType<DynamicPropertiesDrawer>();
            ((Slider)UiKit.Get(rows.GetComponentInChildren<GaldaNixDrawer_LightHeight>(), "slider")).value = 40;
            ((Slider)UiKit.Get(rows.GetComponentInChildren<GaldaNixDrawer_LightDirection>(), "slider")).value = 120;
            var hex = (InputField)UiKit.Get(rows.GetComponentInChildren<GaldaNixDrawer_Color>(), "hexString");
            hex.text = "FF0000";
            hex.onEndEdit.Invoke(hex.text);
            Light sun = MD_GlobalLighting.Light.MainLight;
            // Height 40 and direction 120 are expected to appear as the x and y euler angles, and
            // FF0000 as pure red: (40.00, 120.00, 0.00) RGBA(1.000, 0.000, 0.000, 1.000).
            seen.Add(sun.transform.eulerAngles + " " + sun.color);
            var panel = GameObject.Find("[Editor Canvas]").GetComponentInChildren<ResourcesPanelSkybox>(true);
            Tab("skybox");
            UiKit.RunUntil(() => panel.GetComponentsInChildren<ResourcesPanelSkyboxClip>().Length == 2);
            Frames(1);
            var items = panel.GetComponentsInChildren<ResourcesPanelSkyboxClip>();
            // Names are sorted so the result does not depend on the order of listing, giving "day
            // night".
            seen.Add(string.Join(" ", items.Select(i => i.name).OrderBy(n => n)));
            string bundle = Path.Combine(folder, "fsv.skybox", "夜", "night.bundle");
            // The bytes served as night.bundle are registered with a bundle named night holding a
            // 6 Sided skybox material named night, the name the last entry expects.
            AssetBundle.Put(File.ReadAllBytes(bundle), AssetBundle.Create("night").Add("night", new Material(Shader.Find("Skybox/6 Sided")) { name = "night" }));
            ((Button)UiKit.Get(items.First(i => i.name == "night"), "button")).onClick.Invoke();
            // Waits for any skybox to be set, then reads the material from the main camera's
            // Skybox component rather than from RenderSettings.
            UiKit.RunUntil(() => RenderSettings.skybox != null);
            seen.Add(Camera.main.GetComponent<Skybox>().material.name);
            return Frames(5) ? seen.ToArray() : new[] { error };
        }
    }
}
