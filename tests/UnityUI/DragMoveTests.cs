/*
 * Checks the drag handle without pointer events. A press inside its rectangle starts a drag that
 * moves the parent panel by the mouse's travel and raises begin, drag and end in order. A press
 * outside the rectangle moves nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DragMoveTests
{
    [Fact]
    public void PressingOnTheHandleAndMovingTheMouseMovesItsParentByTheSameAmount()
    {
        var panel = new GameObject("panel", typeof(RectTransform));
        panel.transform.position = new Vector3(500, 400, 0);
        var handle = UiKit.Add<UserDragMoveObject>("title", panel);
        ((RectTransform)handle.transform).sizeDelta = new Vector2(100, 20);
        var events = new List<string>();
        handle.OnBegainDrag.AddListener(_ => events.Add("begin"));
        handle.OnDraging.AddListener(_ => events.Add("drag"));
        handle.OnDragFinished.AddListener(_ => events.Add("end"));
        EngineLoop.RunFrame();

        try
        {
            Input.mousePosition = new Vector3(500, 400, 0);
            Input.SetMouseButton(0, true);
            EngineLoop.RunFrame();
            Input.mousePosition = new Vector3(510, 398, 0);
            EngineLoop.RunFrame();
            Assert.True(UserDragMoveObject.IsDraging);
        }
        finally
        {
            Input.SetMouseButton(0, false);
        }
        EngineLoop.RunFrame();

        // The travel from (500, 400) to (510, 398) is (10, -2), and the panel takes on that same
        // move.
        Assert.Equal(new Vector3(510, 398, 0), panel.transform.position);
        // The press, move and release frames together give one begin, two drags and one end.
        Assert.Equal(new[] { "begin", "drag", "drag", "end" }, events);
        Assert.False(UserDragMoveObject.IsDraging);

        // A press outside the handle moves nothing.
        Input.mousePosition = new Vector3(100, 100, 0);
        Input.SetMouseButton(0, true);
        EngineLoop.RunFrame();
        Input.mousePosition = new Vector3(150, 100, 0);
        EngineLoop.RunFrame();
        Input.SetMouseButton(0, false);
        EngineLoop.RunFrame();
        Assert.Equal(new Vector3(510, 398, 0), panel.transform.position);
        Object.DestroyImmediate(panel);
    }
}
