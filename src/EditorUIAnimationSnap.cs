/*
 * A saved layout: a list of frames, each holding a hierarchy path plus the offsets and anchors of
 * one RectTransform. Both UpdateTransforms overloads replace the whole list with the current
 * values of their targets. One overload takes loose transforms under a root and builds
 * backslash-joined paths relative to that root. The other takes animation panels and stores their
 * full slash-joined Path.
 */
using UnityEngine;
using System.Collections.Generic;

public class EditorUIAnimationSnap : ScriptableObject
{
    public List<EditorUIAnimationFrame> Frames
    {
        get { return m_Frames; }
    }

    public List<EditorUIAnimationFrame> m_Frames = new List<EditorUIAnimationFrame>();

    public void UpdateTransforms(List<Transform> targets, Transform root)
    {
        // The null check comes first because Frames returns m_Frames directly and Clear would fail
        // on null.
        if (m_Frames == null)
        {
            m_Frames = new List<EditorUIAnimationFrame>();
        }

        Frames.Clear();
        foreach (var t in targets)
        {
            var ts = t;
            // Climbs from the target itself, so the root counts as under itself. ts ends equal to
            // root when the climb reaches it, or null when the target lies outside the root.
            while(ts!= root)
            {
               ts= ts.parent;
                if(ts == null)
                {
                    break;
                }
            }

            if (ts != null)
            {
                var path = GetRelativePath(t, root);
                // Targets are read as RectTransform to capture offsets and anchors.
                var rect = t as RectTransform;
                Frames.Add(new EditorUIAnimationFrame()
                {
                    Path = path,
                    offsetMax = rect.offsetMax,
                    offsetMin = rect.offsetMin,
                    anchorMax = rect.anchorMax,
                    anchorMin = rect.anchorMin,

                });
            }
        }
        Debug.LogWarning("Sync Application  (clear frames..)");

    }

    public void UpdateTransforms(List<EditorUIAnimationPanel> targets)
    {
        if (m_Frames == null)
        {
            m_Frames = new List<EditorUIAnimationFrame>();
        }

        Frames.Clear();

        foreach (var t in targets)
        {
            var path = t.Path;
            var rect = t.Rect;
            Frames.Add(new EditorUIAnimationFrame()
            {
                Path = path,
                offsetMax = rect.offsetMax,
                offsetMin = rect.offsetMin,
                anchorMax = rect.anchorMax,
                anchorMin = rect.anchorMin,

            });
        }
        Debug.Log("Properties Saved");
    }

    /// <summary>
    /// Recurses upward until it reaches stop, so stop must be an ancestor or the node itself. For
    /// root "UI" with child "Top" the result is "UI\Top".
    /// </summary>
    private string GetRelativePath(Transform trans, Transform stop)
    {
        if(trans == stop)
        {
            return stop.name;
        }

        return GetRelativePath(trans.parent, stop) + "\\" + trans.name;
    }
}

/// <summary>
/// One panel's saved geometry, matched to a panel through Path.
/// </summary>
[System.Serializable]
public class EditorUIAnimationFrame
{
    public string Path;

    public Vector2 offsetMax;
    public Vector2 offsetMin;

    public Vector2 anchorMax;
    public Vector2 anchorMin;

}
