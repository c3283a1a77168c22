/*
 * Keeps a logical tree of 2D scene objects beside the Unity transforms of their screen components,
 * and gives those components drag, click, rotation and selection behavior. SceneObject2D.Add links
 * a component's scene object back to the component and moves the component under the owner's Root
 * transform. SceneObjectScreen lets a drag move the object only through the 2D editor's selection,
 * and it tells single clicks from double clicks by time. It also builds one shared temporary group
 * object that wraps several components so they can move together; requesting a different set
 * releases and destroys the old group first. SceneObjectScreenNode is a JSON-serialized file with
 * no dependencies that never reports itself dirty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using Vision.MovieDirector;
using static UnityEngine.EventSystems.EventTrigger;

/// <summary>
/// Logical node of the 2D scene tree; each node reaches the screen component that shows it through
/// Root.
/// </summary>
public abstract class SceneObject2D
{
    private List<SceneObject2D> m_Childs;

    public List<SceneObject2D> Children => m_Childs;

    public SceneObjectScreen Root;

    public SceneObject2D() : base()
    {
        m_Childs = new List<SceneObject2D>();
    }

    /// <summary>
    /// obj.sceneObject must already be assigned, since its back-link to obj is set before it is
    /// stored. Reparenting happens only when this node has a live Root; otherwise the child is
    /// recorded but its transform stays where it is.
    /// </summary>
    internal void Add(SceneObjectScreen obj)
    {
        var origin = obj.sceneObject;
        origin.Root = obj;
        if (Root)
        {
            obj.transform.SetParent(Root.transform);
        }
        m_Childs.Add(origin);
    }
}

public abstract class SceneObjectScreen : DragMoveGraphicAnchorPosition, IPropertiesProvider, IPointerClickHandler
{
    /// <summary>
    /// Seconds; a second click within this interval counts as a double click.
    /// </summary>
    private const float DoubleClickTimeSpan = 0.5f;
    private float lastClickTime;
    /// <summary>
    /// Single group shared by every screen object; GetGroup either reuses it or replaces it.
    /// </summary>
    private static SceneObjectScreenVirtualGroup currentGen;

    internal abstract VisionFile GetConfigFile();

    public bool IsSelected
    {
        get => Selection.IsSelected(this);
        set
        {
            if (value)
                Selection.Select(this);
            else
                Selection.CancelSelect(this);
        }
    }

    public virtual string PannelIdentity => $"({name}){ToString()}";

    public bool IsBlocked { get; set; }

    public SceneObject2D sceneObject { get; set; }

    public virtual IProperty[] GetProperties()
    {
        return new IProperty[0];
    }

    /// <summary>
    /// A drag moves the object only while the 2D editor is active and the object is selected and
    /// not blocked.
    /// </summary>
    public override void OnDrag(PointerEventData eventData)
    {
        if (VAEditor2D.Activated && IsSelected && !IsBlocked)
            base.OnDrag(eventData);
    }

    protected override void OnMouseDown(PointerEventData eventData)
    {
        VAEditor2D.activeObject = this;
    }

    internal void SetRotation(float angle)
    {
        var euler = transform.localEulerAngles;
        euler.z = angle;
        transform.localEulerAngles = euler;
    }

    internal float GetRotation()
    {
        return transform.localEulerAngles.z;
    }

    internal void SetVerticalFlip()
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Example: clicks at 1.0 s and 1.3 s are 0.3 s apart, below 0.5, so the second click fires
        // OnDoubleClick.
        if (Time.time - lastClickTime < DoubleClickTimeSpan)
        {
            lastClickTime = 0f;
            OnDoubleClick();
        }
        else
        {
            OnClick();
        }
        lastClickTime = Time.time;
    }

    protected virtual void OnClick()
    {
    }

    protected virtual void OnDoubleClick()
    {
    }

    internal void SetHorizonFlip()
    {
    }

    /// <summary>
    /// Returns the current group when it holds exactly the given objects. Otherwise the old group
    /// hands its children to its own parent and is destroyed before a new one is built, so at most
    /// one group exists at a time.
    /// </summary>
    public static SceneObjectScreen GetGroup(SceneObjectScreen[] childre)
    {
        if (currentGen && currentGen.isMatch(childre))
            return currentGen;

        if (currentGen)
        {
            currentGen.Release();
            Destroy(currentGen.gameObject);
        }

        var groupObject = new GameObject("[2d-objects-group]");
        var group = groupObject.AddComponent<SceneObjectScreenVirtualGroup>();
        group.UpdateReference(childre);
        currentGen = group;
        return group;
    }

    public void OnPropertiesPanelActive()
    {
    }

    public void OnPropertiesPanelDeactive()
    {
    }

    private class SceneObjectScreenVirtualGroup : SceneObjectScreen
    {
        private List<SceneObjectScreen> children;

        internal void UpdateReference(SceneObjectScreen[] childre)
        {
            children = new List<SceneObjectScreen>();
            children.AddRange(childre);
            // Zero anchors make anchoredPosition relative to the parent's lower-left corner, and a
            // centered pivot makes that position the group's center.
            Rect.anchorMax = Rect.anchorMin = Vector2.zero;
            Rect.pivot = Vector2.one * 0.5f;

            if (children.Count > 0)
            {
                // The group takes the parent of the first child in the array.
                transform.SetParent(children[0].transform.parent);

                var center = Vector2.zero;
                foreach (var child in children)
                    center += child.Rect.anchoredPosition;
                center /= children.Count;

                // The bounds start at the mean center and grow to cover each child's rect, taken
                // as half of sizeDelta on either side of anchoredPosition. Example: children at
                // (0,0) and (20,0), each of size (10,10), give x from -5 to 25 and y from -5 to 5,
                // so the group sits at (10,0) with size (30,10).
                float maxX = center.x, minX = center.x, maxY = center.y, minY = center.y;
                foreach (var child in children)
                {
                    var childRect = child.Rect;
                    var position = childRect.anchoredPosition;
                    var halfSize = childRect.sizeDelta / 2f;
                    var lower = position - halfSize;
                    var upper = position + halfSize;
                    maxX = Mathf.Max(maxX, lower.x, upper.x);
                    minX = Mathf.Min(minX, lower.x, upper.x);
                    maxY = Mathf.Max(maxY, lower.y, upper.y);
                    minY = Mathf.Min(minY, lower.y, upper.y);
                }

                Rect.anchoredPosition = new Vector2(maxX + minX, maxY + minY) / 2f;
                Rect.sizeDelta = new Vector2(maxX - minX, maxY - minY);

                // Children are reparented only after the group's rect is final; SetParent keeps
                // world positions by default, so the children stay where they are on screen.
                foreach (var child in children)
                    child.transform.SetParent(transform);
            }
        }

        internal override VisionFile GetConfigFile()
        {
            return null;
        }

        /// <summary>
        /// Order does not matter; the match needs equal counts and each given object present in the
        /// group.
        /// </summary>
        public bool isMatch(SceneObjectScreen[] objs)
        {
            if (children.Count != objs.Length)
                return false;
            for (int i = 0; i < objs.Length; i++)
            {
                if (!children.Contains(objs[i]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Children go to the group's own parent, not to their earlier parents, and the list is
        /// dropped afterwards.
        /// </summary>
        internal void Release()
        {
            foreach (var child in children)
                child.transform.SetParent(transform.parent);
            children.Clear();
            children = null;
        }
    }
}

public class SceneObjectScreenNode : VisionFileJsonSerialized
{
    public override bool MarkAsDirty => false;

    public override List<string> ListDependence()
    {
        return new List<string>();
    }

    public override void ReadFile(string filename)
    {
    }

    protected override void onReadFromJson(string json)
    {
        JsonMapper.ToObject<SceneObjectScreenNode>(json);
    }
}
