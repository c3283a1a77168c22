/*
 * Builds one transformed-mesh render batch per child MeshRenderer and refreshes those batches on
 * demand. Init must run before Refresh, since Refresh walks the Batches list that Init fills.
 */
using Battlehub.RTCommon;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CustomHandleMeshCache : MonoBehaviour
{
    public System.Action Refreshing { get; set; }

    public IList<RenderMeshesBatch> Batches { get; set; }
    [SerializeField]
    private MeshRenderer[] renderers;

    internal void Refresh()
    {
        foreach (RenderMeshesBatch batch in Batches)
        {
            batch.Refresh();
        }
    }

    internal void Destroy()
    {
        
    }

    internal void Init()
    {
        // Inactive children are included as well.
        renderers = GetComponentsInChildren<MeshRenderer>(true);
        Batches = new List<RenderMeshesBatch>();
        Batches.Clear();
        
            foreach (MeshRenderer meshRenderer in renderers)
            {
                MeshFilter meshFilter = meshRenderer.GetComponent<MeshFilter>();
                // Renderers missing a mesh or material get no batch; in Unity, reading mesh and
                // material gives per-renderer instances.
                if (meshFilter.mesh != null && meshRenderer.material != null)
                {
                    MeshesCache.RenderTransformedMeshesBatch batch = new MeshesCache.RenderTransformedMeshesBatch(meshFilter.mesh, meshRenderer.material);
                    // Each batch tracks only its own renderer's transform.
                    batch.Transforms.Add(meshFilter.transform);
                    Batches.Add(batch);
                }
            }

        
    }
}
