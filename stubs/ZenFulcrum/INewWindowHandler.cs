// Stand-in for ZenFulcrum.EmbeddedBrowser's INewWindowHandler: makes the browser for a page's new window.
namespace ZenFulcrum.EmbeddedBrowser
{
    public interface INewWindowHandler
    {
        Browser CreateBrowser(Browser parent);
    }
}
