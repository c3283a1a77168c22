/*
 * Rebuilds a fixed number of ruler labels from a pool on each Refresh. Each label receives its
 * index together with the shared time offset and scale.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CameraEditorTimelineRulerTextDrawer : MonoBehaviour
{
    [Serializable]
    class datastruct : UIPanelDataStruct<CameraEditorTimelineRulerTextClip> { }
    public float timeOffset { get; set; }
    public float scale { get; set; }
    public void Refresh()
    {
        RedrawTex();
    }

    [SerializeField]
    private datastruct ds = new datastruct();

    private void RedrawTex()
    {
        // Cleared first so labels from the previous draw do not pile up.
        ds.ClearAlreadyDisplay();//暴力清除旧显示
        int count = ComputeTexCount();
        for (int i = 0; i < count; ++i)
        {
            CameraEditorTimelineRulerTextClip txt = ds.GetT();
            txt.Prepare();
            // Tracked in alreadyDisplay so the next ClearAlreadyDisplay call covers it.
            ds.alreadyDisplay.Add(txt);
            txt.SetProperties(i, timeOffset, scale);
        }
    }

    private int ComputeTexCount()
    {
        // Always ten labels.
        return 10;
    }
}
