/*
 * Tests TreeView layout with a small tree. Node links each child to its parent, Row draws a node's
 * name, and Tree sets the root and a DataStruct pool around an inactive row prefab, then
 * refreshes. The test unfolds and then folds one row through its fold button, and after each step
 * checks which rows are shown and where they are placed.
 */
using System.Linq;
using System.Collections.Generic;
using com.hinxcor.unity.gui;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class TreeViewLayoutTests
{
    class Node : TreeViewElement
    {
        public Node(string name, params Node[] children)
        {
            Name = name;
            Children = children.ToList<TreeViewElement>();
            // Each child gets this node as its Parent, so the Nodes are linked both ways.
            foreach (var c in children) c.Parent = this;
        }
    }

    class Row : TreeViewElementDrawer<Node>
    {
        public override void Draw(Node obj, TreeView parent)
        {
            // Reference is what RowOf matches on when it finds a row by name.
            Reference = obj;
            Root = parent;
            SetText(obj.Name);
        }
    }

    class Tree : TreeView<Node>
    {
        public void Show(Node root, Row prefab)
        {
            SetRoot(root);
            // The pool is made after SetRoot and before Refresh, which draws the rows from it.
            ds = new DataStruct<TreeViewElementDrawer<Node>>(prefab);
            Refresh();
        }
    }

    [Fact]
    public void UnfoldingARowLaysOutItsChildrenIndentedBelowItAndFoldingRecyclesThem()
    {
        var tree = new GameObject("tree", typeof(RectTransform)).AddComponent<Tree>();
        var prefab = new GameObject("row", typeof(RectTransform)).AddComponent<Row>();
        var button = new GameObject("fold", typeof(RectTransform)).AddComponent<Button>();
        button.transform.SetParent(prefab.transform);
        var text = new GameObject("label", typeof(RectTransform)).AddComponent<Text>();
        text.transform.SetParent(prefab.transform);
        UiKit.Set(prefab, "button", button);
        UiKit.Set(prefab, "txtComponent", text);
        // Inactive, so the prefab itself never counts among the shown rows.
        prefab.gameObject.SetActive(false);

        var scene = new Node("scene", new Node("cameras", new Node("cam 1"), new Node("cam 2")), new Node("lights"));
        tree.Show(scene, prefab);
        EngineLoop.RunFrame();

        Row RowOf(string name) => tree.GetComponentsInChildren<Row>().Single(r => r.Reference.Name == name);
        Assert.Equal(new[] { "cameras", "lights" }, tree.GetComponentsInChildren<Row>().Select(r => r.Reference.Name).OrderBy(n => n));
        // lights is the second row, at depth 1: x = 22 and y = -22.
        Assert.Equal(new Vector2(22, -22), RowOf("lights").Rect.anchoredPosition);
        // Child 0 is the fold button, and it is hidden on a node that has no children.
        Assert.False(RowOf("lights").transform.GetChild(0).gameObject.activeSelf);

        // the fold button of "cameras" opens it; each level of depth indents a row by 22 (the hidden root counts as one)
        RowOf("cameras").transform.GetChild(0).GetComponent<Button>().onClick.Invoke();
        EngineLoop.RunFrame();
        // Unfolded, the rows are cameras, cam 1, cam 2 and lights. cam 2 is row 2 at depth 2, so
        // it sits at (44, -44), and lights moves down to row 3, at y = -66.
        Assert.Equal(new Vector2(44, -44), RowOf("cam 2").Rect.anchoredPosition);
        Assert.Equal(new Vector2(22, -66), RowOf("lights").Rect.anchoredPosition);
        // Child 1 is the label, set by Draw from the node's name.
        Assert.Equal("cam 1", RowOf("cam 1").transform.GetChild(1).GetComponent<Text>().text);

        RowOf("cameras").transform.GetChild(0).GetComponent<Button>().onClick.Invoke();
        // No frame runs before this check. GetComponentsInChildren skips inactive objects, so rows
        // that were only deactivated no longer count.
        Assert.Equal(2, tree.GetComponentsInChildren<Row>().Length);
        Assert.Equal(new Vector2(22, -22), RowOf("lights").Rect.anchoredPosition);
        Object.Destroy(tree.gameObject);
        Object.Destroy(prefab.gameObject);
    }
}
