/*
 * Builds a UI graphic that gives the layout system fixed sizes and opts out of raycasts: minimum
 * 5, preferred and flexible 64 on both axes, priority 0. Both calculate callbacks do nothing, and
 * the mesh comes from the base class.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/GIF Image", 11)]
public class GifImage : MaskableGraphic, ILayoutElement, ICanvasRaycastFilter
{
    public float minWidth
    {
        get { return 5; }
    }

    public float preferredWidth
    {
        get {
            return 64;
        }
    }

    public float flexibleWidth
    {
        get { return 64; }
    }

    public float minHeight
    {
        get { return 5; }
    }

    public float preferredHeight
    {
        get
        {
            return 64;
        }
    }

    public float flexibleHeight
    {
        get { return 64; }
    }

    public int layoutPriority
    {
        get { return 0;}
    }

    public void CalculateLayoutInputHorizontal()
    {
        
    }

    public void CalculateLayoutInputVertical()
    {
       
    }

    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        // Returning false for every point means pointer raycasts never hit this graphic.
        return false;
    }
    protected override void OnPopulateMesh(VertexHelper vh)
    {
        base.OnPopulateMesh(vh);
    }
}
