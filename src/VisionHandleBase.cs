/*
 * Tints every child MeshRenderer to show handle state. Start collects the renderers and applies
 * the normal color, and each state method sets its own color. Reading .material gives each
 * renderer its own material copy, so shared materials stay unchanged.
 */
using UnityEngine;

public class VisionHandleBase : MonoBehaviour
{
    public SnapAxis axis;

    public Color normal;
    public Color entered;
    public Color hold;
    public Color disabled;

    /// <summary>
    /// Null until Start runs; calling a state method earlier throws.
    /// </summary>
    MeshRenderer[] renderers;

    protected virtual void Start()
    {
        renderers = GetComponentsInChildren<MeshRenderer>();
        OnRelease();
    }

    public void OnEnter()
    {
        foreach (var item in renderers)
        {
            item.material.color = entered;
        }
    }

    public void OnHold()
    {
        foreach (var item in renderers)
        {
            item.material.color = hold;
        }
    }

    public void OnRelease()
    {
        foreach (var item in renderers)
        {
            item.material.color = normal;
        }
    }

    public void OnDisabled()
    {
        foreach (var item in renderers)
        {
            item.material.color = disabled;
        }
    }
}
