/*
 * Draws one character's movement path as a line, with optional marker objects at each point and
 * optional numbered flags. Refresh collects key positions from each entry of the character's
 * TransCtrl list and sorts each entry's keys by time. Paths of two points or fewer are cleared;
 * longer ones are drawn with the LineRenderer. Markers come from the ds pool when
 * PathPreviewAgentVisible is set, and index flags come through PathPreviewIndexor when
 * PathPreviewAgentIndexVisible is set. Recycle clears every pool before hiding.
 */
using System;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.EventSystems;
using Vision.MovieDirector;
using Vision.MovieDirector.Role.AI;
using static Vision.MovieDirector.Editor;
using System.Collections.Generic;

public class PathPreviewInstance : MonoBehaviour,IRecyclable
{



    [SerializeField] private LineRenderer line;

    internal CharacterBehaviour Reference;

    [SerializeField] DataStructGameObject ds = new DataStructGameObject();
    private UIPanelDataStruct<PathFlagIndex> indexDs;


    private void Start()
    {
        ds.prefab.gameObject.SetActive(false);
    }

    public void Prepare()
    {
        this.gameObject.SetActive(true);
    }

    public void Recycle()
    {
        this.clear();
        this.gameObject.SetActive(false);
    }

    internal void SetRefer(CharacterBehaviour item)
    {
        this.Reference = item;
    }

    internal void Refresh()
    {
        List<Vector3> points = new List<Vector3>();
        // Keys are sorted within each entry only. The entries are then joined in list order, not
        // merged by time.
        foreach (var motivate in Reference.TransCtrl.GetList())
        {
            points.AddRange(getPoints(motivate.Keys));
        }
        indexDs?.ClearAlreadyDisplay();
        // Two or fewer points draw no line; with two keys, for example, nothing is shown. The
        // index flags below are still created if that setting is on.
        if (points.Count <= 2)
        {
            this.clear();
        }
        else
        {
            UpdatePositions(points.ToArray());
        }
        if (Vision.MovieDirector.Editor.Setting.PathPreviewAgentIndexVisible)
        {
            PathPreviewIndexor.Create(points, ref indexDs);
            Debug.LogError("Preview Index");
        }
    }

    private void UpdatePositions(Vector3[] points)
    {
        // The line, markers and flags are all reset before redrawing. Refresh rebuilds the flags
        // afterwards.
        clear();
        line.positionCount = points.Length;
        line.SetPositions(points);
        if (Vision.MovieDirector.Editor.Setting.PathPreviewAgentVisible)
        {
            foreach (var p in points)
            {
                RecycleableGameObject o = ds.GetT();
                o.Prepare();
                this.ds.alreadyDisplay.Add(o);
                o.transform.position = p;
            }
        }
    }

    private void clear()
    {
        line.positionCount = 0;
        ds.ClearAlreadyDisplay();
        indexDs?.ClearAlreadyDisplay();
    }

    private IEnumerable<Vector3> getPoints(List<RoleNaviPathKey> keys)
    {
        // List.Sort works in place, so the character's own key list is left in time order.
        keys.Sort(new Comparison<RoleNaviPathKey>(sortKeyByTime));
        return keys.ConvertAll<Vector3>(item => item.position);
    }

    private int sortKeyByTime(RoleNaviPathKey x, RoleNaviPathKey y)
    {
        return x.time.CompareTo(y.time);
    }
}
