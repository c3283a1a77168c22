/*
 * Builds a small scene tree and checks that VisionObjectTreeViewElement.Update lists only children
 * that carry the scene-object component, are active and can be inspected, and that it recurses
 * into their children. A second update after reordering reuses the element made for each object
 * and only changes their order.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class SceneHierarchyTests
{
    static GameObject Child(string name, Transform parent, bool sceneObject = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        // The component type is looked up by name, and the test later casts it to SceneObjectMono
        // to clear CanInspect.
        if (sceneObject) go.AddComponent(UiKit.Type("invisibleSceneObject"));
        return go;
    }

    [Fact]
    public void TheHierarchyListsOnlyActiveInspectableSceneObjectsWithTheirChildren()
    {
        var root = new GameObject("scene");
        var a = Child("a", root.transform);
        Child("plain", root.transform, false);
        Child("hidden", root.transform).SetActive(false);
        ((SceneObjectMono)Child("locked", root.transform).GetComponent(typeof(SceneObjectMono))).CanInspect = false;
        var b = Child("b", root.transform);
        Child("a1", a.transform);
        try
        {
            var view = new VisionObjectTreeViewElement();
            UiKit.Call(view, "Update", root.transform);
            Assert.Equal(new[] { "a", "b" }, view.Children.Select(c => c.Name));
            // Index is the sibling index among all children, skipped ones included: a is 0, plain
            // 1, hidden 2, locked 3 and b 4.
            Assert.Equal(new[] { 0, 4 }, view.Children.Select(c => c.Index));
            var elementA = view.Children[0];
            Assert.Equal("a1", Assert.Single(elementA.Children).Name);
            Assert.Equal("Object", elementA.ElementType);
            Assert.Same(view, elementA.Parent);

            // 再刷新时同一个物体得到同一个元素
            b.transform.SetAsFirstSibling();
            UiKit.Call(view, "Update", root.transform);
            // Moving b to the first sibling reverses the listed order.
            Assert.Equal(new[] { "b", "a" }, view.Children.Select(c => c.Name));
            Assert.Same(elementA, view.Children[1]);
        }
        finally
        {
            Object.DestroyImmediate(root);
        }
    }
}
