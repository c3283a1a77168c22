/*
 * Hover highlight that enables a background graphic while the pointer is over the item. The static
 * lastEnter keeps at most one instance highlighted across all instances, and hover is ignored
 * while VAEditor.Actived is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vision.MovieDirector;

public class Timeline_CameraFlagStatable : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    Graphic bgGraphic;

    private void Start()
    {
        OnExit();
    }

    static Timeline_CameraFlagStatable lastEnter;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (VAEditor.Actived)
            return;

        // Clears the previous highlight before taking over, so a missed exit event cannot leave
        // two highlighted.
        if (lastEnter != null) lastEnter.OnExit();
        lastEnter = this;

        lastEnter.OnEnter();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // An exit from an instance that is not the current one is ignored.
        if (this == lastEnter)
        {
            OnExit();
            lastEnter = null;
        }
    }

    private void OnEnter()
    {
        bgGraphic.enabled = true;
    }

    private void OnExit()
    {
        bgGraphic.enabled = false;

    }
}
