/*
 * Fades a CanvasGroup to full opacity while the pointer is over it, and back to the configured
 * alpha when the pointer leaves.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class CamerasGroupEditorFlagButtonContainer : RectMonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private CanvasGroup group;
    [SerializeField,Range(0.01f,0.8f)]
    private float alpha=0.5f;

    /// <summary>
    /// Starts dimmed each time it is enabled, before any pointer event arrives.
    /// </summary>
    protected override void OnEnable()
    {
        OnPointerExit(null);
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        group.alpha = 1;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        group.alpha = alpha;
    }

}
