/*
 * A particle resource panel that hides its template clip and, at Start, fills a pooled list with
 * one clip per particle asset from the repository.
 */
using UnityEngine;

public class ResourcesPanelParticles : ResourcesPanel<ResourceContentDrawerParticles>
{
    [SerializeField]
    DataStruct ds;
    [System.Serializable]
    class DataStruct : UIPanelDataStruct<ResourcesPanelParticleClip>
    {
        protected override System.Func<ResourcesPanelParticleClip, bool> checkInVisibleMethod
        {
            get
            {
                return (obj) => { return true; };
            }
        }
    }
    RectTransform Rect;
    float Offset;
    protected override void Start()
    {
        base.Start();
        ds.prefab.gameObject.SetActive(false);
        RedrawLists();
    }

    private void RedrawLists()
    {
        ds.ClearAlreadyDisplay();
        var particles = Vision.MovieDirector.Editor.Resource.repo.GetParticles();
        // The length is captured once as i, and baseIndex walks from 0 up to it, so the clips
        // appear in repository order.
        for (int i = particles.Length, baseIndex = 0; baseIndex < i; baseIndex++)
        {
            ResourceContentParticle asset = particles[baseIndex];
            ResourcesPanelParticleClip clip = ds.GetT();
            ds.alreadyDisplay.Add(clip);
            clip.Prepare();
            clip.SetParticle(asset);
        }
    }
}
