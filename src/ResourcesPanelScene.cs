/*
 * A scene resource panel that, at Start, clears its pooled list and adds one scene clip for each
 * scene in the repository.
 */
using UnityEngine;

public class ResourcesPanelScene : ResourcesPanel<ResourceContentDrawerSceneClip>
{
    [SerializeField]
    DataStruct ds;
    [System.Serializable]
    class DataStruct : UIPanelDataStruct<ResourcesPanelSceneClip>
    {
        protected override System.Func<ResourcesPanelSceneClip, bool> checkInVisibleMethod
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
        RedrawSceneList();

    }

    private void RedrawSceneList()
    {
        ds.ClearAlreadyDisplay();
        foreach (var item in Vision.MovieDirector.Editor.Resource.repo.GetScenes())
        {
            var clip = ds.GetT();
            ds.alreadyDisplay.Add(clip);
            clip.Prepare();
            // SetSceneContent binds the clip's apply action to this scene's deploy call and joins
            // the clip to the list's toggle group, so at most one scene is marked as applied.
            clip.SetSceneContent(item);
        }
    }

    internal bool Find(string sceneName)
    {
        return false;
    }

    internal void Deloy(string sceneName)
    {
            
    }
}
