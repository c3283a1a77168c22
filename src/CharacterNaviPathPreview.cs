/*
 * Shows the selected character's navigation path as a LineRenderer through a single static
 * instance. Start registers the instance and hides it, ActivePreview sets the role and redraws,
 * and Update hides the preview once the role is no longer selected. Redraw sorts the motives by
 * start and their keys by time, then joins all key positions into one line.
 */
using System.Collections.Generic;
using UnityEngine;
using Vision.MovieDirector.Role.AI;
public class CharacterNaviPathPreview : MonoBehaviour
{
    static CharacterNaviPathPreview singleinstance;
    [SerializeField] LineRenderer line;
    CharacterBehaviour role;
    void Start()
    {
        singleinstance = this;
        gameObject.SetActive(false);
    }
    void OnDestroy()
    {
        singleinstance = this;
    }
    private void OnDisable()
    {
        role = null;
    }
    void Update()
    {
        if (!role.isSelected)
        {
            DisablePreview();
        }
    }
    void Redraw()
    {
        // The Unity bool conversion of role hides the preview when no live role is set.
        gameObject.SetActive(role);
        if (role)
        {
            List<Vector3> points = new List<Vector3>();
            var motiveList = role.TransCtrl.GetList();
            if (motiveList != null && motiveList.Count > 0)
            {
                motiveList.Sort(sortNavPathByStartTime);
                foreach (CharacterMotivate motive in motiveList)
                {
                    motive.Keys.Sort(new sortRoleKeyByTime());
                    // Increased for each motive whose keys were just re-sorted.
                    motive.version++;
                    // Points are lifted 0.32 units so the line sits above the key positions.
                    points.AddRange(motive.Keys.ConvertAll<Vector3>(k => k.position + Vector3.up * 0.32f));
                }

                var cnt = points.Count;
                // A line is drawn only with three or more points; otherwise the code below clears
                // it and hides the object.
                if (cnt > 2)
                {
                    line.positionCount = cnt;
                    line.SetPositions(points.ToArray());
                    return;
                }
            }

        }

        line.positionCount = 0;
        gameObject.SetActive(false);
    }

    private int sortNavPathByStartTime(CharacterMotivate x, CharacterMotivate y)
    {
        return x.start.CompareTo(y.start);
    }

    internal static void ActivePreview(CharacterBehaviour ctrl)
    {
        if (singleinstance)
        {
            singleinstance.role = ctrl;
            singleinstance.Redraw();
        }
    }
    internal static void DisablePreview()
    {
        singleinstance.gameObject.SetActive(false);
    }

}
