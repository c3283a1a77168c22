/*
 * Fills a pooled list with one audio entry for each audio asset in the resource repository, at
 * Start. The template clip is hidden and its alternate image switched off before any entry is
 * drawn.
 */
using UnityEngine;

public class ResourcesPanelAudio : ResourcesPanel<ResourceContentDrawerAudioClip> {

    [SerializeField]
    DataStruct ds;

    [System.Serializable]
    class DataStruct : UIPanelDataStruct<ResourcesPanelAudioClip>
    {
        protected override System.Func<ResourcesPanelAudioClip, bool> checkInVisibleMethod
        {
            get
            {
                return (obj) => { return true; };
            }
        }
    }

    protected override void Start()
    {
        base.Start();
        ds.prefab.gameObject.SetActive(false);
        ds.prefab.DisableAltImage();
        Refresh();
    }

    private void Refresh()
    {
        var assets = Vision.MovieDirector.Editor.Resource.repo.GetAudios();
        // Clearing first keeps a repeated refresh from stacking duplicate entries.
        ds.ClearAlreadyDisplay();
        foreach (var asset in assets)
        {
            ResourcesPanelAudioClip clip = ds.GetT();
            clip.Prepare();
            ds.alreadyDisplay.Add(clip);
            clip.SetAudioInfo(asset);
        }
    }
}
