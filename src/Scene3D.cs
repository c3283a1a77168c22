/*
 * Sets up the editor's two scene roots and mirrors the 3D scene's transform hierarchy into
 * tree-view elements for a hierarchy panel. SceneView finds the objects tagged "3d" and "2d",
 * attaches hidden root components and pairs each with a root scene object. UpdateHierarchyView
 * walks the 3D root's transforms, where GetElements keeps only live, active, inspectable scene
 * objects and hands canvas layers over to a separate walk of their canvas children. Elements are
 * cached per transform in a static map, so a transform keeps the same element across refreshes and
 * only its name, index, parent and children are rewritten. SelfRotate is a standalone component
 * that turns its object at a fixed step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using com.hinxcor.unity.gui;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vision.MovieDirector;
using Vision.RRRP;

public class SceneView : IDisposable
{
    public SceneObject Root;
    public SceneObject2D Root2D;
    private VisionObjectTreeViewElement hieRoot;


    public static WorkCache Cache => Editor.cache;


    /// <summary>
    /// Hidden 2D root component; it has no config file.
    /// </summary>
    internal class invisibleSceneObject2D : SceneObjectScreen
    {
        internal override VisionFile GetConfigFile()
        {
            return null;
        }
    }

    private class SceneObject_Root2D : SceneObject2D
    {
    }

    private class SceneObject_Root : SceneObject
    {
    }

    /// <summary>
    /// Requires one object tagged "3d" and one tagged "2d"; FindGameObjectWithTag returns null when
    /// no object carries the tag, and AddComponent would then throw.
    /// </summary>
    public SceneView()
    {
        var rootComponent3D = GameObject.FindGameObjectWithTag("3d").AddComponent<invisibleSceneObject>();
        var rootComponent2D = GameObject.FindGameObjectWithTag("2d").AddComponent<invisibleSceneObject2D>();

        // Each root is linked both ways: component to scene object here, scene object back to
        // component on the next lines.
        Root = rootComponent3D.sceneObject = new SceneObject_Root();
        Root2D = rootComponent2D.sceneObject = new SceneObject_Root2D();

        Root.Root = rootComponent3D;
        Root2D.Root = rootComponent2D;

        // Both root components are disabled; the 3D root also turns off delete, duplicate,
        // inspect, snap and transform so editor tools leave it alone.
        rootComponent3D.enabled = false;
        rootComponent3D.CanDelete = rootComponent3D.CanDuplicate = rootComponent3D.CanInspect = rootComponent3D.CanSnap = rootComponent3D.CanTransform = false;

        rootComponent2D.enabled = false;
    }

    internal VisionObjectTreeViewElement GetCurrentSceneView()
    {
        TalbevikDebug.LogEditor("Update Hierarchy View", new Color(1f, 0.75f, 0f), TalbevikDebugLogType.Normal_1);

        UpdateHierarchyView();
        return GetHierarchyView();
    }

    public void Dispose()
    {
    }

    internal VisionObjectTreeViewElement GetHierarchyView()
    {
        return hieRoot;
    }

    /// <summary>
    /// The root element is created on first call and refreshed from the 3D root's transform on
    /// every call; the 2D root is not walked here.
    /// </summary>
    internal void UpdateHierarchyView()
    {
        var targetTransform = Root.Root.transform;

        if (hieRoot == null)
            hieRoot = new VisionObjectTreeViewElement();
        hieRoot.Update(targetTransform);
    }
}

public class VisionObjectTreeViewElement : TreeViewElement
{
    public object SelectionRoot;
    public SceneObjectMono Component;

    public Transform targetTransform;
    /// <summary>
    /// Shared by every tree element; entries are added but not removed by these classes, so an
    /// element stays tied to its transform.
    /// </summary>
    protected static Dictionary<Transform, VisionObjectTreeViewElement> map = new Dictionary<Transform, VisionObjectTreeViewElement>();

    public VisionObjectTreeViewElement() : base()
    {
        Children = new List<TreeViewElement>();
    }

    /// <summary>
    /// Children are rebuilt from scratch on each call, recursing through GetElements down the whole
    /// subtree; Index follows the sibling order.
    /// </summary>
    internal virtual void Update(Transform transform)
    {
        targetTransform = transform;
        Children.Clear();
        Children.AddRange(GetElements(this));

        Name = targetTransform.name;
        Index = targetTransform.GetSiblingIndex();
    }



    private static VisionObjectTreeViewElement[] GetElements(VisionObjectTreeViewElement body)
    {
        // A canvas layer lists its canvas's graphics instead of its own transform's children.
        if (body is TreeElementCanvaslayer)
        {
            return TreeElementCanvaslayer.GetElementsCanvas(body as TreeElementCanvaslayer);
        }

        var childList = new List<VisionObjectTreeViewElement>();

        var childCount = body.targetTransform.childCount;
        var sceneObjects = new List<SceneObjectMono>();
        for (int i = 0; i < childCount; i++)
        {
            var childSceneObj = body.targetTransform.GetChild(i).GetComponent<SceneObjectMono>();
            // A child is kept only if it has a SceneObjectMono that is not marked destroyed, is
            // active in the hierarchy and can be inspected; any other child is left out together
            // with its whole subtree.
            if (childSceneObj && (!childSceneObj.MarkAsDestroyed) && childSceneObj.gameObject.activeInHierarchy && childSceneObj.CanInspect)
                sceneObjects.Add(childSceneObj);
        }

        {
            var countSceneObjects = sceneObjects.Count;
            for (int i = 0; i < countSceneObjects; i++)
            {
                var childSceneObj = sceneObjects[i];
                var childTrans = childSceneObj.transform;

                // The element kind is chosen once, when the transform is first seen; later
                // refreshes reuse that element.
                if (!map.ContainsKey(childTrans))
                {
                    if (childSceneObj is CanvasLayerBehaviour)
                    {
                        var temp = new TreeElementCanvaslayer(childSceneObj as CanvasLayerBehaviour);
                        map.Add(childTrans, temp);
                    }
                    else
                    {
                        var temp = new TreeElementSceneObjectMono(childSceneObj);
                        map.Add(childTrans, temp);
                    }
                }

                var targetElement = map[childTrans];
                // Update recurses into the child's subtree, and Parent is reassigned each time so
                // a reused element points at its current parent.
                targetElement.Update(childTrans);
                targetElement.Parent = body;
                childList.Add(targetElement);
            }
        }

        return childList.ToArray();
    }

    /// <summary>
    /// Reads and writes the component's name, separate from the Name that Update copies from the
    /// transform.
    /// </summary>
    public string name { get => getDisplayName(); set => setDisplayName(value); }
    public bool isLocked { get; set; }


    string getDisplayName()
    {
        return Component.name;
    }

    void setDisplayName(string value)
    {
        Component.SetName(value);
    }
}
internal class TreeElementSceneObjectMono : VisionObjectTreeViewElement
{
    /// <summary>
    /// ElementType comes from the first matching check, in the order static object, character,
    /// effect; anything else is a plain object.
    /// </summary>
    public TreeElementSceneObjectMono(SceneObjectMono obj)
    {
        Component = obj;
        Update(obj.transform);

        if (obj is NormalSceneObject3D)
        {
            ElementType = "Object_Static";
            return;
        }
        else if (obj is CharacterBehaviour)
        {
            ElementType = "Character";
            return;
        }
        else if (obj is SFXBehaviour)
        {
            ElementType = "Partical";
            return;
        }

        ElementType = "Object";
    }
}
internal class TreeElementCanvaslayer : VisionObjectTreeViewElement
{
    /// <summary>
    /// targetTransform is filled by the Update call GetElements makes right after this constructor.
    /// </summary>
    public TreeElementCanvaslayer(SceneObjectMono obj)
    {
        Component = obj;
        ElementType = "CanvasLayer";
    }
    /// <summary>
    /// For a layer the walk starts at its source canvas; for a canvas item it starts at the item's
    /// own transform. Children without a VisionGraphicBehaviour are skipped together with their
    /// subtrees.
    /// </summary>
    internal static TreeElementCanvasItem[] GetElementsCanvas(VisionObjectTreeViewElement root)
    {
        var childList = new List<TreeElementCanvasItem>();
        var targetTransform = root.targetTransform;
        if (root is TreeElementCanvaslayer)
            targetTransform = (root.Component as CanvasLayerBehaviour).Source.canvas.transform;
        var childCount = targetTransform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            var childTrans = targetTransform.GetChild(i);
            var childSceneObj = childTrans.GetComponent<VisionGraphicBehaviour>();
            if (!childSceneObj)
                continue;

            if (!map.ContainsKey(childTrans))
            {
                var temp = CreateElement(childSceneObj);
                map.Add(childTrans, temp);
            }

            // A cached element of another kind fails the cast and is logged and skipped; an item
            // whose cached transform is inactive is skipped before Update runs.
            var targetElement = map[childTrans] as TreeElementCanvasItem;
            if (targetElement == null)
            {
                Debug.LogError("对象层级内容无法正常显示, " + childTrans?.name);
                continue;
            }
            else if (targetElement?.targetTransform?.gameObject?.activeInHierarchy == false)
            {
                continue;
            }

            targetElement.Update(childTrans);
            targetElement.Parent = root;
            childList.Add(targetElement);
        }
        return childList.ToArray();
    }

    /// <summary>
    /// Image and text behaviours get their own element kinds; any other graphic gets the generic
    /// canvas item.
    /// </summary>
    internal static TreeElementCanvasItem CreateElement(VisionGraphicBehaviour com)
    {
        if (com is VisionImageBehaviour)
        {
            return new TreeElementCanvasImage(com as VisionImageBehaviour);
        }
        if (com is VisionTextBehaviour)
        {
            return new TreeElementCanvasText(com as VisionTextBehaviour);
        }

        return new TreeElementCanvasItem(com);
    }
}
internal class TreeElementCanvasItem : VisionObjectTreeViewElement
{
    internal readonly VisionGraphicBehaviour graphicBehaviour;
    public TreeElementCanvasItem(VisionGraphicBehaviour com) : base()
    {
        ElementType = "CanvasItem";
        graphicBehaviour = com;
        targetTransform = com.transform;
    }

    /// <summary>
    /// Same refresh as the base, but it recurses through the canvas walk so nested graphics keep
    /// appearing under an item.
    /// </summary>
    internal override void Update(Transform trans)
    {
        targetTransform = trans;
        Children.Clear();
        Children.AddRange(TreeElementCanvaslayer.GetElementsCanvas(this));

        Name = targetTransform.name;
        Index = targetTransform.GetSiblingIndex();
    }
}
internal class TreeElementCanvasImage : TreeElementCanvasItem
{
    public TreeElementCanvasImage(VisionImageBehaviour com) : base(com)
    {
        ElementType = "CanvasImage";
    }
}
internal class TreeElementCanvasText : TreeElementCanvasItem
{
    public TreeElementCanvasText(VisionTextBehaviour com) : base(com)
    {
        ElementType = "CanvasText";
    }
}

public class SelfRotate : MonoBehaviour
{
    public Vector3 Speed = Vector3.forward;
    public int Rate = 1;

    public void DownZero()
    {
        transform.rotation = Quaternion.identity;
    }

    void Update()
    {
        // Example: with Rate 3 the object turns 45 degrees about its local z axis on frames 3, 6,
        // 9 and so on.
        if (Time.frameCount % Rate == 0) {
            var delta = new Vector3(0, 0, 45);
            transform.Rotate(delta);
        }
    }
}
