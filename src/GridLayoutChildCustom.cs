/*
 * Makes one cell of a grid layout: it finds the nearest GridLayoutCustom ancestor, registers with
 * it in Start and unregisters on destroy, and marks it dirty on enable and disable. The layout
 * then drives the cell through ResetAnchor, SetSize, SetPreferPosition and SetVisible. When a
 * GridLayoutChildVisibleController is attached, it decides the cell's order and visibility;
 * otherwise sibling index and activeInHierarchy do.
 */
using System;
using UnityEngine;

//An Item in verticalGrid Layout
[DisallowMultipleComponent]
public class GridLayoutChildCustom : RectMonoBehaviour
{
    [NonSerialized]
    protected GridLayoutCustom m_parent;
    Vector2 preferAnchoredPosition;

    protected GridLayoutChildVisibleController visibleCtrl;

    public GridLayoutCustom Parent {
        get {

            // The parent is found once and cached; Unity's overloaded bool test also searches
            // again after the cached layout is destroyed.
            if (!m_parent)
                m_parent = GetComponentInParent<GridLayoutCustom>();
            return m_parent;
        }
    }

    public bool hasVisibleCtrl
    {
        get
        {
            return visibleCtrl;
        }
    }

    public virtual int SortIndex
    {
        get
        {
            if (visibleCtrl)
            {
                return visibleCtrl.SortIndex;
            }
            else
            {
                // Without a controller, hierarchy order decides grid order.
                return transform.GetSiblingIndex();
            }
        }
    }

    public virtual bool visible
    {
        get {
            if (visibleCtrl)
            {
                return visibleCtrl.Visible;
            }
            else
            {
                // Without a controller, an inactive object counts as hidden, and the layout leaves
                // it out of the grid entirely.
                return gameObject.activeInHierarchy;
            }
        }
    }

    //initialize
    protected override void Start()
    {
        visibleCtrl = GetComponent<GridLayoutChildVisibleController>();
        // Register ignores a child that is already in the list, so calling it more than once adds
        // no duplicate.
        Parent.Register(this);
    }

    /// <summary>
    /// A controller whose Visible is always true, so a child using it is never dropped from the
    /// layout.
    /// </summary>
    internal class ClipGUIVisible: GridLayoutChildVisibleController
    {
        public override bool Visible { get { return true; } }
    }

    protected override void OnDestroy()
    {
        Parent?.UnRegister(this);
    }

    protected override void OnEnable()
    {
        Parent?.SetDirty() ;
    }

    protected override void OnDisable()
    {
        Parent?.SetDirty();
    }

    internal void ResetAnchor()
    {
        // A top-left anchor and pivot make anchoredPosition measure from the parent's top-left
        // corner, which matches the layout's negative-y row offsets.
        this.Rect.anchorMax = this.Rect.anchorMin = Vector2.up;
        this.Rect.pivot = Vector2.up;
        this.Rect.localScale = Vector3.one;
    }

    internal void SetPreferPosition(Vector2 pos)
    {
        preferAnchoredPosition = pos;
        this.Rect.anchoredPosition = pos;
    }

    internal void SetSize(Vector2 childSize)
    {
        this.Rect.sizeDelta = childSize;
    }

    internal void SetVisible(bool visible)
    {
        // With no controller the call is skipped, so such a child is still positioned but is never
        // hidden when it scrolls out of view.
        visibleCtrl?.SetVisible( visible);
    }

    internal void SpecialVisibleController(GridLayoutChildVisibleController ctrl)
    {
        // Start assigns visibleCtrl from GetComponent, so a controller set here before Start is
        // replaced.
        visibleCtrl = ctrl;
    }
}
