/*
 * Builds numbered flags for a list of path points, one flag per point, numbered from 1, using a
 * flag pool that the caller keeps. The pool is passed by ref. A null pool is created here, tied to
 * the template flag found at Start, and handed back. Later calls clear that pool and fill it
 * again.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.EventSystems;
using Vision.MovieDirector.Role.AI;
using UnityEngine.Events;
using System.Collections.Generic;
public class PathPreviewIndexor : MonoBehaviour
{
    class DataStruct : UIPanelDataStruct<PathFlagIndex>
    {
        public void UpdatePoints(List<Vector3> points)
        {
            // Flags from the previous call are returned first, so the number shown always matches
            // the current point count.
            ClearAlreadyDisplay();
            for (int i = 0; i < points.Count; i++)
            {
                var po = points[i];
                PathFlagIndex rect = GetT();
                this.alreadyDisplay.Add(rect);
                rect.Prepare();
                // New flags are placed under the template's parent, so they share its canvas.
                rect.transform.SetParent(prefab.transform.parent);
                rect.SetTargetPosition(po);
                // Numbering starts at one: the point at index 0 gets "1".
                rect.SetText((i+1).ToString());
            }
        }
    }

    static PathPreviewIndexor singleton;
    PathFlagIndex prefab;
    private void Start()
    {
        prefab = GetComponentInChildren<PathFlagIndex>();
        prefab.gameObject.SetActive(false);
        singleton = this;
    }

    private void OnDestroy()
    {
        singleton = null;
    }
    private void create(List<Vector3> points, ref UIPanelDataStruct<PathFlagIndex> ds)
    {
        // Because ds is passed by ref, the new pool is written into the caller's field and reused
        // next time. Only pools created here pass the DataStruct cast below.
        if (ds == null)
        {
            ds = new DataStruct();
            ds.prefab = prefab;
        }
        (ds as DataStruct).UpdatePoints(points);
    }
        internal static void Create(List<Vector3> points, ref UIPanelDataStruct<PathFlagIndex> indexDs)
    {
        singleton.create(points, ref indexDs);
    }
}
