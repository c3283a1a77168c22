// Stand-in for TriLibCore's AssetLoaderContext: one load, and the root object it made.
using UnityEngine;

namespace TriLibCore
{
    public class AssetLoaderContext
    {
        public string Filename { get; internal set; }
        public GameObject RootGameObject { get; internal set; }
    }
}
