// Stand-in for ZenFulcrum.EmbeddedBrowser's JSCallback: a C# function a page's script could call.
namespace ZenFulcrum.EmbeddedBrowser
{
    public delegate void JSCallback(JSONNode args);
}
