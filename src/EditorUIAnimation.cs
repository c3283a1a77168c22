/*
 * Animates UI panels from their current offsets to the offsets stored in a layout snapshot. At
 * Start it indexes every EditorUIAnimationPanel in the scene by its hierarchy path.
 * SetCustomLayout records the snapshot and starts a coroutine that pairs each snapshot frame with
 * the panel at the same path. The coroutine advances all pairs once per frame, snaps them to their
 * end values, and marks the camera view and resize handle dirty a quarter second later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TalbevikCor.Unity;

public class EditorUIAnimation : MonoBehaviour
{
    private Dictionary<string, EditorUIAnimationPanel> knownPanels = new Dictionary<string, EditorUIAnimationPanel>();


    private void Start()
    {
        EditorUIAnimationPanel[] panels = FindObjectsOfType<EditorUIAnimationPanel>();
        foreach (var item in panels)
        {
            // Dictionary.Add throws when two panels share the same path, so panel paths must be
            // unique in the scene.
            knownPanels.Add(item.Path, item);
        }
    }

    internal void SetCustomLayout(EditorUIAnimationSnap snap)
    {
        UpdateSnap(snap);
    }

    private Dictionary<string, Transform> s2t=new Dictionary<string, Transform>();
    private EditorUIAnimationSnap activeAnim;

    public static bool IsRunning { get; internal set; }

    private void UpdateSnap(EditorUIAnimationSnap snap)
    {
        activeAnim = snap;
        CoroutineHelper.PushCoroutine(AsyncAnimates());
    }

    /// <summary>
    /// With speed 3 the blend lasts about a third of a second: 0.2 s after the start the progress
    /// is 0.6, and from about 0.34 s on the loop exits.
    /// </summary>
    IEnumerator AsyncAnimates()
    {
        float speed = 3;
        var t = Time.time;

        yield return null;

        var lst = activeAnim.Frames;
        var ts = new List< FromToTask>();
        // This check runs after the first frame's wait, so nothing moves unless IsRunning is true
        // at that point.
        if (!IsRunning)
        {
            yield break;
        }
        foreach (var k in lst)
        {
            if (knownPanels.ContainsKey(k.Path))
            {
                ts.Add(new FromToTask(knownPanels[k.Path]?.Rect, k));
            }
            else
            {
                // A frame whose path matches no known panel is logged and skipped.
                TalbevikDebug.LogEditor("找不到这样的", TalbevikDebugLogType.Normal_5);
            }
        }


        while (true)
        {
            
            var progress = Time.time - t; 
            progress *= speed;
            if (progress > 1)
            {
                break;
            }

            foreach (var i in ts)
            {
                i.UpdateProgress(progress);
            }

            SceneViewPortController.singleton.EnableDynamicListen();
            yield return new WaitForEndOfFrame();
        }

        // The last progress inside the loop is below 1, so this pass makes every panel land
        // exactly on its target.
        foreach (var i in ts)
        {
            i.UpdateProgress(1);
        }
        UpDateUIDirty();
    }

    /// <summary>
    /// Captures the panel's offsets when the task is built and the difference to the frame's
    /// target, so the blend starts from wherever the panel was at that moment.
    /// </summary>
    class FromToTask
    {
        private RectTransform rect;
        UnityEngine.Vector2 offsetMax;
        UnityEngine.Vector2 offsetMin;
        UnityEngine.Vector2 dOffsetMax;
        UnityEngine.Vector2 dOffsetMin;
        private EditorUIAnimationFrame k;

        public FromToTask(RectTransform rect,EditorUIAnimationFrame k)
        {
            this.rect = rect;
            this.offsetMax = rect.offsetMax;
            this.offsetMin = rect.offsetMin;

            this.dOffsetMax = k.offsetMax - this.offsetMax;
            this.dOffsetMin = k.offsetMin - this.offsetMin;
            this.k = k;
        }

        /// <summary>
        /// Linear blend, for example offsetMin (0,0), target (30,0) and t 0.5 give (15,0). The
        /// frame's anchors are not applied.
        /// </summary>
        internal void UpdateProgress(float t)
        {
            rect.offsetMin = this.offsetMin+ this.dOffsetMin * t;
            rect.offsetMax = this.offsetMax+ this.dOffsetMax * t;
        }
    }



    /// <summary>
    /// Runs after 0.25 s. Either object may be missing, and is then skipped.
    /// </summary>
    private void UpDateUIDirty()
    {
        CoroutineHelper.DoInLater(() =>
        {
            var cam = FindObjectOfType<VisionEditorCameraView>();
            cam?.SetDirty();
            var resize = FindObjectOfType<EditorUIResizeLow>();
            resize?.SetDirty();
        }, 0.25f);
    }
}
