/*
 * Runs the network resource providers against a ResourceStandIn server seeded with file paths; an
 * entry written as path=text gives that file its body. Providers, content types and members are
 * reached by reflection, and UiKit.RunUntil runs the engine loop until the asynchronous requests
 * have finished. The tests cover a model catalog and its categories, the bundle addresses of a
 * listed plant model, and two failed downloads that must leave a model unresolved and, for a model
 * file, uncached.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class ModelCatalogTests
{
    [Fact]
    public void TheModelCatalogIsFetchedWholeInOnePageAndHandedOutAsAnimzAssets()
    {
        using (new ResourceStandIn("fsv.model/家具/椅子.obj", "fsv.model/家具/桌子.obj"))
        {
            // Passing true makes GetType throw when the type is absent, so the test fails there
            // rather than on a null later.
            var type = typeof(Player).Assembly.GetType("Vision.RRRP.ResourcesModel.TelvarelResourcesProvider", true);
            // The true argument allows a non-public constructor.
            var provider = Activator.CreateInstance(type, true);
            Array Get(Type t) => (Array)type.GetMethod("Get", new[] { typeof(Type) }).Invoke(provider, new object[] { t });
            var animz = typeof(Player).Assembly.GetType("ResourceContentAnimzAsset", true);
            // Right after construction the fetch has not finished, so the list is still empty.
            Assert.Empty(Get(animz));

            // Waits for both the assets and the category tree, which arrive separately.
            UiKit.RunUntil(() => Get(animz).Length >= 2 && type.GetProperty("Tax").GetValue(provider) != null);
            Assert.Equal(2, Get(animz).Length);
            Assert.Equal("家具", ((CategoryData)type.GetProperty("Tax").GetValue(provider)).categories[0].name);
            // For a type the provider does not hand out, Get returns null rather than an empty
            // array.
            Assert.Null(Get(typeof(Texture2D)));
        }
    }

    [Fact]
    public void AModelOfThePlantListGetsTheAddressesOfItsBundleAndOfTheBundlesItDependsOn()
    {
        // The JSON body names bundle pine depending on bark; the two bundles sit at different
        // folder depths, and the addresses expected below follow each one's path.
        using (var server = new ResourceStandIn("model3d/植物/松树.json={\"bundleName\":\"pine\",\"dependBundleNames\":[\"bark\"]}",
            "model3d/家具/椅子.json", "fsvs-model/pine.bundle", "fsvs-model/shared/bark.bundle"))
        {
            var provider = Activator.CreateInstance(UiKit.Type("Vision.RRRP.ResourcesModel.NetworkResourcesProviderVision3D"), true);
            UiKit.RunUntil(() => UiKit.Get(provider, "list_3d_objs") != null);
            // Only the model under 植物 is listed; the one under 家具 is not.
            var model = Assert.Single((Array)UiKit.Call(provider, "Get", UiKit.Type("ResourceContentObject3D")));
            // The dependencies are filled in by a later step, so this waits for them.
            UiKit.RunUntil(() => UiKit.Get(model, "NeedsToResolved") != null);

            Assert.Equal(server.Address + "files/fsvs-model/pine.bundle", UiKit.Get(UiKit.Get(model, "main"), "url"));
            var bark = Assert.Single((Array)UiKit.Get(model, "NeedsToResolved"));
            Assert.Equal(server.Address + "files/fsvs-model/shared/bark.bundle", UiKit.Get(bark, "url"));
            // DownloadHelper.GetBundleUrl maps the bare name bark to the same address the model
            // resolved.
            Assert.Equal(server.Address + "files/fsvs-model/shared/bark.bundle", UiKit.Call(typeof(DownloadHelper), "GetBundleUrl", "bark"));
        }
    }

    [Fact]
    public void AModelWhoseDetailsFailToDownloadReportsALoadingError()
    {
        using (var server = new ResourceStandIn("model3d/家具/椅子.json"))
        {
            string url = server.Address + "files/model3d/植物/" + Guid.NewGuid() + ".json";
            var model = (ResourceContentObject3D)Activator.CreateInstance(UiKit.Type("ResourceContentObject3DGraphicAssetsRequest"),
                new GraphicAssetsRequest { title = "松树", url = url });
            try
            {
                model.BeginResolve();
                // The name keeps its initial value until resolving ends, so this waits for it to
                // change.
                UiKit.RunUntil(() => model.ResolveName != "未加载");

                Assert.Equal("<color=red>加载出错</color>", model.ResolveName);
                Assert.False(model.Resolved);
            }
            finally
            {
                // GetSaveName maps the address to its local cache path; deleting it clears
                // anything the failed request left.
                File.Delete((string)UiKit.Call(UiKit.Type("Global+Environment"), "GetSaveName", url));
            }
        }
    }

    [Fact]
    public void AModelFileThatFailsToDownloadIsNeitherCachedNorResolved()
    {
        using (var server = new ResourceStandIn("fsv.model/家具/椅子.obj"))
        {
            string url = server.Address + "files/fsv.model/家具/" + Guid.NewGuid() + ".obj";
            // The cache path is taken up front so the test can check afterwards that no file was
            // written there.
            string file = (string)UiKit.Call(UiKit.Type("Global+Environment"), "GetSaveName", url);
            var model = new ResourceContentAnimzAsset(new GraphicAssetsRequestTelvarel(new TelvarelAssetInfo { name = "桌子", url = url }));
            try
            {
                model.BeginResolve();
                // Waiting for either outcome lets a failure end the wait at once.
                UiKit.RunUntil(() => model.Resolved || (bool)UiKit.Get(model, "hasError"));

                Assert.False(model.Resolved);
                Assert.False(File.Exists(file));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
