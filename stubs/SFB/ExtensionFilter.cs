// Stand-in for StandaloneFileBrowser (SFB) ExtensionFilter: a file-type filter of the open/save panels.
namespace SFB
{
    public struct ExtensionFilter
    {
        public string Name;
        public string[] Extensions;

        public ExtensionFilter(string filterName, params string[] filterExtensions)
        {
            Name = filterName;
            Extensions = filterExtensions;
        }
    }
}
