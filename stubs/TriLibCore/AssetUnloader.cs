// Stand-in for TriLibCore's AssetUnloader: put on a loaded model's root, it keeps the meshes and
// materials the load made and destroys them when the model is destroyed.
using System.Collections.Generic;
using UnityEngine;

namespace TriLibCore
{
    public class AssetUnloader : MonoBehaviour
    {
        public List<Object> Allocations = new List<Object>();

        private void OnDestroy()
        {
            foreach (var allocation in Allocations)
            {
                if (allocation != null) Destroy(allocation);
            }
        }
    }
}
