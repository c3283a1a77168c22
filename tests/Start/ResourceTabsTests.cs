using System.Linq;
using UnityEngine;
using Xunit;

public partial class StartTests
{
    // Each tab of the started editor's resource area shows its panel and hides the one before; the empty panel shows
    // until a tab is chosen, and a click on the chosen tab (it goes off) leaves its panel shown.
    [Fact]
    public void EachResourceTabShowsItsPanelAlone()
    {
        // the remote panels' libraries too (fsv.0 to fsv.5)
        using (new ResourceStandIn(new[] { "fsv.model/家具/椅子.zip", "fsv.skybox/夜/night.bundle", "model3d/植物/草.zip" }.Concat(Enumerable.Range(0, 6).Select(n => "fsv." + n + "/c/a.bin")).ToArray()))
        {
            Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "Empty", "3DObjects", "Skybox", "Canvas", "Scene", "Particles", "Audio", "Character", "Character" },
                InOwnDomain<StartProbe>(probe => probe.ChooseTabs()));
        }
    }

    public partial class StartProbe
    {
        public string[] ChooseTabs()
        {
            VisionStart.SetUp();
            Frames(90);
            GameObject area = GameObject.Find("[Resources]");
            seen.Add(Shown(area));
            foreach (string tab in area.GetComponentsInChildren<ResourcesPanelTabitem>().Select(t => t.name).Concat(new[] { "character" }).ToArray())
            {
                Tab(tab);
                seen.Add(Shown(area));
            }
            return Frames(5) ? seen.ToArray() : new[] { error };
        }

        static string Shown(GameObject area) => string.Join(" ", area.GetComponentsInChildren<ResourcesPanelBase>().Select(p => p.GetType().Name.Replace("ResourcesPanel", "")));

        // a click on the resource area's tab of that key
        protected void Tab(string key)
        {
            Click(GameObject.Find("[Resources]/tabs/" + key).transform);
            Frames(1);
        }
    }
}
