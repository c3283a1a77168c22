/*
 * Runs EvravelNetworkUtil's asset-list query and header lookups against a local HTTP server. The
 * constructor points TelvarelAsset.Server at that server and Dispose restores the old value, so
 * each test runs against its own fresh server.
 */
using System;
using System.Net;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class AssetServerQueryTests : IDisposable
{
    readonly LocalHttp server = new LocalHttp();
    readonly string oldServer = TelvarelAsset.Server;

    public AssetServerQueryTests() { TelvarelAsset.Server = server.Address; }

    public void Dispose()
    {
        TelvarelAsset.Server = oldServer;
        server.Dispose();
    }

    static TelvarelResponse Load(string code, string keyword)
    {
        TelvarelResponse got = null;
        // LoadAssets is non-public and generic, so it is found by reflection and closed over
        // TelvarelResponse.
        var load = typeof(EvravelNetworkUtil).GetMethod("LoadAssets", BindingFlags.Static | BindingFlags.NonPublic)
            .MakeGenericMethod(typeof(TelvarelResponse));
        // The query asks for page 2 with a keyword, which the routes below expect as
        // ?page=2&search=keyword under the asset code's path.
        load.Invoke(null, new object[] { new TelvarelAsset(code), new QueryInfo { page = 2, keyword = keyword }, new Action<TelvarelResponse>(r => got = r) });
        // the request runs on its own thread: frames go on in real time until it has answered
        UiKit.RunUntil(() => got != null);
        Assert.NotNull(got);
        return got;
    }

    [Fact]
    public void AnAssetListQueryReachesTheServerAndItsReplyIsParsedOrReportedAsAnError()
    {
        server.Route("/audio?page=2&search=rain", 200, "{\"code\":\"0\",\"msg\":\"ok\"}");
        server.Route("/audio?page=2&search=wind", 200, "<html>");
        // Three routes give three outcomes: valid JSON, a body that is not JSON, and a 500 status.
        server.Route("/audio?page=2&search=fire", 500, "");

        var ok = Load("audio", "rain");
        Assert.Equal("0", ok.code);
        Assert.Equal("ok", ok.msg);
        // A failure still returns a response rather than null. A body that is not JSON gives a msg
        // starting "JSON_EXP:", and a 500 gives one starting "UNITY_REQ_ERR ".
        Assert.StartsWith("JSON_EXP:", Load("audio", "wind").msg);
        Assert.StartsWith("UNITY_REQ_ERR ", Load("audio", "fire").msg);
    }

    [Fact]
    public void AHeaderCheckTakesTheHeadersOfErrorRepliesTooButNotOfAClosedPort()
    {
        server.Route("/models/chair.fbx", 200, "x", "ETag: \"abc\"");
        server.Route("/models/gone.fbx", 410, "", "ETag: \"old\"");
        Assert.Equal("\"abc\"", EvravelNetworkUtil.GetHeader(server.Address + "models/chair.fbx")["ETag"]);
        // A 410 reply still counts as success for TryGetHeader, and its headers come back through
        // the out value.
        Assert.True(EvravelNetworkUtil.TryGetHeader(server.Address + "models/gone.fbx", out WebHeaderCollection gone));
        Assert.Equal("\"old\"", gone["ETag"]);

        // The address is saved before the server is disposed; after that nothing listens there,
        // and GetHeader returns null.
        var closed = server.Address;
        server.Dispose();
        Assert.Null(EvravelNetworkUtil.GetHeader(closed + "models/chair.fbx"));
    }
}
