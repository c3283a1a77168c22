/*
 * Shows the current subtitle list as pooled clip rows, each clamped to the time gap left by its
 * neighbours. Refresh and ReDraw only set a dirty flag, and Update does the rebuild, so many
 * requests in one frame cost one redraw. The rebuild sorts the shared subtitle list by start time,
 * numbers it from 1, and draws each entry with its allowed range. It then marks the layout dirty
 * and shows the empty-list hint when no row was drawn.
 */
using TalbevikCor;
using System;
using UnityEngine;
public class HiePropertties_SubtitleDrawer : MonoBehaviour
{
    public const float minimalTimeSpan = 0.25f;
    class dataStruct : UIPanelDataStruct<HiePropertties_SubtitleDrawerClip> { }

    [SerializeField]
    private HiePropertties_SubtitleDrawerClip prefab;

    private dataStruct ds;

    [SerializeField]
    private RectTransform emptyListTips;
    private GridLayoutCustom layoutManager;

    void Start()
    {
        // With no template assigned, the first child clip is used, inactive ones included.
        if (!prefab) { prefab = GetComponentInChildren<HiePropertties_SubtitleDrawerClip>(true); }
        ds = new dataStruct();
        ds.prefab = prefab;
        prefab.gameObject.SetActive(false);
        // The first rebuild happens in Update, after the pool exists.
        isDirty = true;
    }
    private bool isDirty = false;
    void Update()
    {
        if (isDirty)
        {
            refresh();
        }
    }

    internal void Refresh()
    {
        ReDraw();
    }

    private void refresh()
    {
        // Until Start has created the pool, the rebuild is skipped and isDirty stays set, so it is
        // tried again next frame.
        if (!ds?.prefab) { return; }
        isDirty = false;
        var self = SubtitlePlayer.Srt;
        // With no subtitle file, the flag is already cleared, so nothing is redrawn until ReDraw
        // is called again.
        if (self == null) { return; }
        var list = self.list;
        // The sort changes the list in place, so the new order and the index values written below
        // remain in SubtitlePlayer.Srt.list.
        list.Sort(sortSrtParamByTime);
        var paragraphCount = list.Count;
        ds.ClearAlreadyDisplay();
        if (paragraphCount > 0)
        {
            // index is 1-based: the first subtitle after sorting gets 1.
            for (int i = 0; i < paragraphCount; i++) { list[i].index = i + 1; }
            var firstElement = list[0];
            // Range rule: the first clip spans from 0 to the next clip's start, or to
            // Player.CaptureMaxLength if it is the only one. A middle clip spans from the previous
            // clip's end to the next clip's start, and the last spans from the previous end to
            // 65535. Example with (start, end) pairs (1,2), (3,4) and (6,7): the ranges are 0–3,
            // 2–6 and 4–65535.
            float end = Player.CaptureMaxLength;
            var begin = 0f;
            if (paragraphCount > 1) { end = list[1].start; }
            var clip = ds.GetT();
            DrawClip(firstElement, clip, begin, end);
            if (paragraphCount > 1)
            {
                for (int i = 1; i < paragraphCount - 1; i++)
                {
                    var preEle = list[i - 1];
                    var ele = list[i];
                    var nextEle = list[i + 1];
                    begin = preEle.end;
                    end = nextEle.start;
                    DrawClip(ele, ds.GetT(), begin, end);
                }
                var lastElement = list[list.Count - 1];
                begin = list[list.Count - 2].end;
                end = 65535;
                DrawClip(lastElement, ds.GetT(), begin, end);
            }
        }
        if (!layoutManager) { layoutManager = GetComponentInChildren<GridLayoutCustom>(); }
        layoutManager?.SetDirty();
        // The hint is shown exactly when no row was drawn.
        emptyListTips.gameObject.SetActive(ds.alreadyDisplay.Count == 0);
    }

    internal void SendCreateNewAnInput()
    {
        // Creation is handed to the timeline; this method does not mark the list dirty itself.
        Timeline_Subtitle.singleton.CreateSubtitleAtLast();
    }

    private void DrawClip(Subtitle subtitle, HiePropertties_SubtitleDrawerClip clip, float tmin, float tmax)
    {
        ds.alreadyDisplay.Add(clip);
        clip.Prepare();
        clip.SetParagraph(subtitle);
        clip.SetTimeClamp(tmin, tmax);
    }

    internal static void Error(string v)
    {
        Debug.LogError(v);
    }

    internal void ReDraw()
    {
        isDirty = true;
    }

    private int sortSrtParamClipByTime(HiePropertties_SubtitleDrawerClip x, HiePropertties_SubtitleDrawerClip y)
    {
        return x.reference.index.CompareTo(y.reference.index);
    }

    private int sortSrtParamByTime(Subtitle x, Subtitle y)
    {
        // Compares start times only; since List.Sort is not stable, entries with equal starts may
        // end up in either order.
        return x.start.CompareTo(y.start);
    }
}
