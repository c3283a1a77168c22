// Stand-in for TriLibCore's AssetLoaderOptions: the loading settings (none of which the callers change).
namespace TriLibCore
{
    public class AssetLoaderOptions
    {
    }
}
