using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Editor = Vision.MovieDirector.Editor;

public partial class StartTests
{
    // The started editor's 3D objects panel lists the model library, its search field lists what matches, a click
    // on a tile downloads the model into the cache and places it, a drop places it where it falls.
    [Fact]
    public void TheModelPanelListsSearchesDownloadsAndDropsTheLibrarysModels()
    {
        using (var server = new ResourceStandIn("model3d/植物/草.zip=grass", "fsv.0/植物/草.zip=grass"))
        {
            foreach (var name in new[] { "家具/椅子", "家具/桌子", "植物/树" })
            {
                // Each model zip goes under fsv.model with its nested folder, and its PNG shares
                // the zip's path with only the extension changed.
                string zip = Path.Combine(server.Folder, "fsv.model", name + ".zip");
                Directory.CreateDirectory(Path.GetDirectoryName(zip));
                using (var model = new Ionic.Zip.ZipFile())
                {
                    model.AddEntry("model.obj", "v 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n");
                    model.Save(zip);
                }
                using (var picture = new System.Drawing.Bitmap(4, 4)) picture.Save(Path.ChangeExtension(zip, ".png"));
            }
            // The first two entries come from StartProbe's log handler. Then come the full
            // listing, the search's listing, the clicked tile's placed object and the dropped
            // object's name with its position.
            Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "树 桌子 椅子", "桌子 椅子", "椅子", "椅子 (1.00, 0.05, 2.00)" },
                InOwnDomain<ModelPanelProbe>(probe => probe.Run()));
        }
    }

    public class ModelPanelProbe : StartProbe
    {
        public string[] Run()
        {
            VisionStart.SetUp();
            Frames(90);
            // The panel is read only once the repository holds three ResourceContentAnimzAsset
            // entries, the number of models written above, so the first listing is complete.
            UiKit.RunUntil(() => Editor.Resource.repo.Get<ResourceContentAnimzAsset>().Length == 3);
            var panel = GameObject.Find("[Editor Canvas]").GetComponentInChildren<ResourcesPanel3DObjects>(true);
            Tab("objects");
            Frames(2);
            seen.Add(Titles(panel));
            // The keyword is submitted through the search field's event, the same path an entered
            // search takes, and the next line waits for the listing to shrink to two tiles.
            panel.SearchField.OnKeywordSubmit.Invoke("家具");
            UiKit.RunUntil(() => panel.GetComponentsInChildren<ResourcesPanel3DObjectClip>().Length == 2);
            seen.Add(Titles(panel));
            var tile = panel.GetComponentsInChildren<ResourcesPanel3DObjectClip>().First(t => Title(t) == "椅子");
            // The tile gets a press before its click, as a user's pointer would give it.
            tile.OnPointerDown(UiKit.Pointer());
            tile.OnPointerClick(UiKit.Pointer());
            UiKit.RunUntil(() => VAEditor.SceneObjectMonos.Count == 1);
            seen.AddRange(VAEditor.SceneObjectMonos.Select(m => m.name));
            // A drop with a hit at (1, 0, 2) must add a second scene object; the assertion expects
            // it at (1.00, 0.05, 2.00).
            tile.OnDrop(true, new RaycastHit { point = new Vector3(1, 0, 2) });
            UiKit.RunUntil(() => VAEditor.SceneObjectMonos.Count == 2);
            seen.Add(VAEditor.SceneObjectMonos[1].name + " " + VAEditor.SceneObjectMonos[1].transform.position);
            // Frames returns false once an error has been logged, and the probe then answers with
            // that first error alone.
            return Frames(5) ? seen.ToArray() : new[] { error };
        }

        /// <summary>
        /// A tile's title is read from its private content field's Reference.
        /// </summary>
        static string Title(ResourcesPanel3DObjectClip tile) => ((ResourceContentAnimzAsset)UiKit.Get(tile, "content")).Reference.title;

        /// <summary>
        /// Titles are sorted ordinally, so the joined string does not depend on tile order or
        /// culture, and the expected strings are written in that order.
        /// </summary>
        static string Titles(ResourcesPanel3DObjects panel) => string.Join(" ", panel.GetComponentsInChildren<ResourcesPanel3DObjectClip>().Select(Title).OrderBy(t => t, System.StringComparer.Ordinal));
    }
}
