/*
 * Pooled ruler label that Prepare activates and Recycle deactivates, for reuse.
 */
using UnityEngine;

public class CameraEditorTimelineRulerTextClip : RectMonoBehaviour, IRecyclable
{
    public void Prepare()
    {
        gameObject.SetActive(true);
    }

    public void Recycle()
    {
        gameObject.SetActive(false);
    }

    internal void SetProperties(int index, float offset, float scale)
    {
        TalbevikDebug.NotImplementedException();
    }
}
