/*
 * In-scene 3D camera model bound to a keyframe's FlagsDetail. UpdatePosition copies the pose from
 * the data, Flush copies it back and marks the keyframe dirty, and SyncTransform writes a target
 * pose into both. Show and Hide toggle the renderers and outline components, and a static switch
 * forces every Show to hide. Start attaches a raycast caster used for picking, and the outline
 * tint marks selection.
 */
using System;
using UnityEngine;
using Vision.MovieDirector;

public class Timeline_CameraFlagVisibleModel : Battlehub.RTCommon.ExposeToEditor
{
    /// <summary>
    /// While true, which is its initial value, every Show call acts as Hide.
    /// </summary>
    internal static bool HideCamera3DModelRunning = true;
    private bool visible = true;
    public bool isVisible { get { return visible; } }

    internal Timeline_Camera.FlagsDetail Source
    {
        get;
        private set;
    }

    private Renderer[] renderers;
    private Knife.PostProcessing.OutlineRegister[] outlines;
    private Timeline_CameraFlagVisibleModelCaster caster;

    private void Start()
    {
        caster = this.gameObject.AddComponent<Timeline_CameraFlagVisibleModelCaster>();
        caster.SetPartner(this);
    }

    public void Deactive()
    {
    }

    public void Hide()
    {
        visible = false;
        if (precheck())
        {
            foreach (var item in renderers)
            {
                item.enabled = false;
            }
            if (outlines != null)
                foreach (var item in outlines)
                {
                    item.enabled = false;
                }
        }

    }

    private bool precheck()
    {
        // Renderers are cached on the first call, including inactive ones; outlines are re-queried
        // on every call, active ones only.
        if (renderers == null)
            renderers = GetComponentsInChildren<Renderer>(true);
        outlines = GetComponentsInChildren<Knife.PostProcessing.OutlineRegister>();
        return renderers != null;
    }

    public void Show()
    {
        if (HideCamera3DModelRunning)
        {
            Hide();
            return;
        }

        // Show reactivates the GameObject, whereas Hide leaves it active and only disables
        // components.
        this.gameObject.SetActive(true);
        visible = true;
        if (precheck())
        {
            foreach (var item in renderers)
            {
                item.enabled = true;
            }

            if (outlines != null)
                foreach (var item in outlines)
                {
                    item.enabled = true;
                }
        }

    }

    internal void UpdatePosition()
    {
        transform.position = Source.position;
        transform.rotation = Source.rotation;
    }

    internal void bind(Timeline_Camera.FlagsDetail detail)
    {
        Source = detail;
    }

    internal void Flush()
    {
        Source.position = transform.position;
        Source.rotation = transform.rotation;
        // Tells the timeline that this keyframe changed after writing the model's pose back into
        // it.
        Timeline_Camera.SetFlagDirty(Source);
    }
    internal void SyncTransform(Transform target)
    {
        // Chained assignment writes the target pose into both the keyframe data and this
        // transform.
        transform.position = Source.position = target.position;
        transform.rotation = Source.rotation = target.rotation;
    }

    internal void MarkAsSelected()
    {
        Color selectedColor = new Color(1f, 0.43333f, 0);
        cameraMarkAsSelected = true;
        // Uses the outlines gathered by the last precheck, that is, the last Show or Hide.
        foreach (var item in outlines)
        {
            item.OutlineTint = selectedColor;
            item.SetDirty();
        }
    }

    internal void MarkAsDeselected()
    {
        try
        {
            Color selectedColor = Color.black;
            // Deselected outlines are half-transparent black.
            selectedColor.a = 0.5f;
            foreach (var item in outlines)
            {
                item.OutlineTint = selectedColor;
                item.SetDirty();
            }
        }
        catch (Exception e)
        {
            // Failures while recoloring are logged, not propagated.
            TalbevikDebug.LogException(e);
        }
    }



    private bool cameraMarkAsSelected = false;

}
