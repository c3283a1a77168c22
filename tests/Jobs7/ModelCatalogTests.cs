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
            var oldServer = TelvarelAsset.Server;
            var server = new LocalHttp();
            TelvarelAsset.Server = server.Address;
            try
            {
                server.Route("/fsv.model/taxonomy", 200, "{\"code\":\"ok\",\"data\":{\"categories\":[{\"id\":1,\"name\":\"家具\"}]}}");
                server.Route("/fsv.model?page=1&pagesize=65535", 200, "{\"code\":\"OK\",\"data\":{\"list\":[{\"name\":\"椅子\"},{\"name\":\"桌子\"}],\"total\":2}}");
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
            finally
            {
                TelvarelAsset.Server = oldServer;
                server.Dispose();
            }
        }
    }
}
