/*
 * Watches the allocations of an asset unloader on every fixed update and asks the linked scene
 * object to rebuild when an allocation has become null.
 */
using UnityEngine;
using Vision.MovieDirector;
using TriLibCore;
/// <summary>
/// check missing
/// </summary>
public class AssetMissingReport : RectMonoBehaviour
{
    public bool AutoCheckAsset = true;

    private NormalSceneObject3D component;
    private AssetUnloader assetUnloader;

    private void FixedUpdate()
    {
        if(AutoCheckAsset)
            CheckAssetMissingAsset();
    }

    public void CheckAssetMissingAsset()
    {
        // Nothing happens until SetAssetsWatcher has supplied both references.
        if (component && assetUnloader)
        {
            foreach (var item in assetUnloader.Allocations)
            {
                if (item == null)
                {
                    // There is no break, so each null entry found triggers its own rebuild in the
                    // same pass.
                    component.RebuildObject();

                }
            }
        }
    }

    internal void SetAssetsWatcher(NormalSceneObject3D obj, AssetUnloader assetUnloader)
    {
        component = obj;
        this.assetUnloader = assetUnloader;
    }
}
