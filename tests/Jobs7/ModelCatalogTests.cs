using System;
using UnityEngine;
using Xunit;

namespace Jobs7
{
    [Collection("UnityEngine loop")]
    public class ModelCatalogTests
    {
        [Fact]
        public void TheModelCatalogIsFetchedWholeInOnePageAndHandedOutAsAnimzAssets()
        {
            using (new ResourceStandIn("fsv.model/家具/椅子.obj", "fsv.model/家具/桌子.obj"))
            {
                var type = typeof(Player).Assembly.GetType("Vision.RRRP.ResourcesModel.TelvarelResourcesProvider", true);
                var provider = Activator.CreateInstance(type, true);
                Array Get(Type t) => (Array)type.GetMethod("Get", new[] { typeof(Type) }).Invoke(provider, new object[] { t });
                var animz = typeof(Player).Assembly.GetType("ResourceContentAnimzAsset", true);
                Assert.Empty(Get(animz));

                UiKit.RunUntil(() => Get(animz).Length >= 2 && type.GetProperty("Tax").GetValue(provider) != null);
                Assert.Equal(2, Get(animz).Length);
                Assert.Equal("家具", ((CategoryData)type.GetProperty("Tax").GetValue(provider)).categories[0].name);
                Assert.Null(Get(typeof(Texture2D)));
            }
        }

        [Fact]
        public void AModelOfThePlantListGetsTheAddressesOfItsBundleAndOfTheBundlesItDependsOn()
        {
            using (var server = new ResourceStandIn("model3d/植物/松树.json={\"bundleName\":\"pine\",\"dependBundleNames\":[\"bark\"]}",
                "model3d/家具/椅子.json", "fsvs-model/pine.bundle", "fsvs-model/shared/bark.bundle"))
            {
                var provider = Activator.CreateInstance(UiKit.Type("Vision.RRRP.ResourcesModel.NetworkResourcesProviderVision3D"), true);
                UiKit.RunUntil(() => UiKit.Get(provider, "list_3d_objs") != null);
                var model = Assert.Single((Array)UiKit.Call(provider, "Get", UiKit.Type("ResourceContentObject3D")));
                UiKit.RunUntil(() => UiKit.Get(model, "NeedsToResolved") != null);

                Assert.Equal(server.Address + "files/fsvs-model/pine.bundle", UiKit.Get(UiKit.Get(model, "main"), "url"));
                var bark = Assert.Single((Array)UiKit.Get(model, "NeedsToResolved"));
                Assert.Equal(server.Address + "files/fsvs-model/shared/bark.bundle", UiKit.Get(bark, "url"));
                Assert.Equal(server.Address + "files/fsvs-model/shared/bark.bundle", UiKit.Call(typeof(DownloadHelper), "GetBundleUrl", "bark"));
            }
        }
    }
}
