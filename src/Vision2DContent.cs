/*
 * Makes a UI graphic selectable, with at most one selected at a time through a static field. A
 * click selects it and tints it red, deselecting the previous one, which turns white. While it is
 * selected, any left press and release within clickSpacing seconds deselects it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public enum Vision2DContentState
{
    None,Active
}

public class Vision2DContent : Graphic, IPointerClickHandler
{
    private static Vision2DContent currentSelected;


    float clickSpacing = 0.25f;
    float mouseDownTime;

    protected virtual void Update()
    {
        if (Equals(currentSelected))
        {
            if (Input.GetMouseButtonDown(0))
            {
                mouseDownTime = Time.time;
            }

            if (Input.GetMouseButtonUp(0) && Time.time - mouseDownTime < clickSpacing)
            {
                Deselect();
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Select();
    }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        base.OnPopulateMesh(vh);
    }

    public void Select()
    {
        currentSelected?.Deselect();
        currentSelected = this;
        color = Color.red;
    }

    public void Deselect()
    {
        if (Equals(currentSelected))
        {
            currentSelected = null;
        }
        color = Color.white;
    }
  
}
