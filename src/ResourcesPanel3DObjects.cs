/*
 * Lists 3D-related resources as pooled clips and runs keyword searches against the resource
 * service. Start hides the template clip and connects the search field. Show rebuilds the list
 * only when it is empty, and Hide clears the displayed list. A rebuild draws the loadable object
 * files first, then the network 3D objects if the static switch is on, then the repository's
 * animation-type assets. A submitted keyword replaces the list with query results, and a tick
 * stamp lets only the latest query's callback apply.
 */
using TalbevikCor.MVC.Interfaces;
using TalbevikCor.MVC.Patterns;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Vision.MovieDirector.Editor;

public class ResourcesPanel3DObjects : ResourcesPanel<ResourceContentDrawer3DObjects>, IPointerEnterHandler, IPointerExitHandler
{
	/// <summary>
	/// Pooled clip holder: GetT hands out a clip, and alreadyDisplay records it so
	/// ClearAlreadyDisplay can empty the list.
	/// </summary>
	[SerializeField]
    DataStruct ds = new DataStruct();
    [Serializable]
    class DataStruct : UIPanelDataStruct<ResourcesPanel3DObjectClip>
    {
        /// <summary>
        /// The visibility filter accepts every clip.
        /// </summary>
        protected override Func<ResourcesPanel3DObjectClip, bool> checkInVisibleMethod
        {
            get
            {
                return (obj) => { return true; };
            }
        }
    }

    /// <summary>
    /// Static, so one value is shared by every instance; when false, Redraw3DObjects is skipped
    /// during a rebuild.
    /// </summary>
    public static bool DrawNetworkAssets = false;

    public VisionSearchField SearchField;
    bool pointerStay;
    string updatedString;
    float updatedTime;
    long latestTick;

    protected override void Start()
    {
        base.Start();
        ds.prefab.gameObject.SetActive(false);
        SearchField.OnKeyWordChanged.AddListener(kwChanged);
        SearchField.OnKeywordSubmit.AddListener(kwSubmit);
    }

    private void kwSubmit(string arg0)
    {
        // The stamp is stored before the query starts. A later submit overwrites latestTick, so
        // the callback of an earlier, slower query sees a mismatch and drops its results.
        long checkTick = latestTick = System.DateTime.Now.Ticks;
        Vision.MovieDirector.Editor.Resource.Query<TelvarelAssetInfo>(arg0, (results) =>
        {
            if (latestTick == checkTick)
            {
                // The list is cleared first, so the search results replace what was shown rather
                // than adding to it.
                ds.ClearAlreadyDisplay();
                foreach (var item in results)
                {
                    ResourcesPanel3DObjectClip clip = ds.GetT();
                    ds.alreadyDisplay.Add(clip);
                    clip.Prepare();
                    clip.SetItem(new ResourceContentAnimzAsset(new GraphicAssetsRequestTelvarel( item)));
                }
            }
        });
    }

    void kwChanged(string arg0)
    {
        updatedString = arg0;
        // Records the keyword and a moment one second ahead of the current game time.
        updatedTime = UnityEngine.Time.time + 1f;
    }

    void ReDisplay(string keyword)
    {
        ds.ClearAlreadyDisplay();
    }

    public override void Show()
    {
        base.Show();
        ReDisplay();
    }

    public override void Hide()
    {
        base.Hide();
        ds.ClearAlreadyDisplay();
    }

    void ReDisplay()
    {
        // Hide clears the list, so every Show that follows a Hide rebuilds it. A Show on a panel
        // whose list is still filled keeps its current clips.
        if (ds.alreadyDisplay.Count == 0)
        {
            redrawPanel();
        }
    }

    void redrawPanel()
    {
        RedrawLoadableFiles();
        if (DrawNetworkAssets)
            Redraw3DObjects();
        draw100AnimzLoadedModel();
    }

    private void draw100AnimzLoadedModel()
    {
        foreach (var content in Vision.MovieDirector.Editor.Resource.repo.Get< ResourceContentAnimzAsset>())
        {
            ResourcesPanel3DObjectClip clip = ds.GetT();
            ds.alreadyDisplay.Add(clip);
            clip.Prepare();
            clip.SetItem(content);
            clip.name = content.Reference.title;
        }
    }
    private void RedrawLoadableFiles()
    {
        var rs = Vision.MovieDirector.Editor.Resource.repo.Get<ResourceContentObjectFile>();
        for (int i = 0; i < rs.Length; i++)
        {
            ResourcesPanel3DObjectClip clip = ds.GetT();
            var content = rs[i];
            ds.alreadyDisplay.Add(clip);
            clip.Prepare();

            clip.SetItem(content);
            // The clip object takes the file name without its folder or extension, so a path
            // ending in "chair.obj" gives "chair".
            clip.name = System.IO.Path.GetFileNameWithoutExtension(content.ReferenceFile);
        }
    }
    private void Redraw3DObjects()
    {
        var rs = Vision.MovieDirector.Editor.Resource.repo.Get<ResourceContentObject3D>();
        for (int i = 0; i < rs.Length; i++)
        {
            ResourcesPanel3DObjectClip clip = ds.GetT();
            ds.alreadyDisplay.Add(clip);
            clip.Prepare();
            clip.SetItem(rs[i]);
        }
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        pointerStay = true;
    }

    public void OnPointerExit(PointerEventData data)
    {
        pointerStay = false;
    }
    
}
