/*
 * Checks MouseView: with the right mouse button held, mouse movement turns the view, with yaw and
 * pitch scaled by speed and frame time and no roll. Movement without the button, or the frame in
 * which the press starts, leaves the rotation unchanged.
 */
using UnityEngine;
using Xunit;

public class MouseViewTests
{
    [Fact]
    public void DraggingWithTheRightButtonTurnsTheViewByTheMouseMovementAndNeverRolls()
    {
        // The start position is set before the component exists, so any position it reads at start
        // is this one.
        Input.mousePosition = new Vector3(500, 500, 0);
        var view = new GameObject("view").AddComponent<MouseView>();
        view.speed = 10;
        try
        {
            // Moving without the button does nothing.
            Input.mousePosition = new Vector3(520, 500, 0);
            EngineLoop.RunFrame(0.1f);
            Assert.Equal(Quaternion.identity, view.transform.rotation);

            Input.SetMouseButton(1, true);
            // On the frame the button goes down, the view is expected to stay still.
            EngineLoop.RunFrame(0.1f);
            Assert.Equal(Quaternion.identity, view.transform.rotation);
            Input.mousePosition = new Vector3(550, 510, 0);
            EngineLoop.RunFrame(0.1f);

            // 30 px right at speed 10 over 0.1 s: 30 degrees of yaw; 10 px up: 10 degrees of pitch upward.
            Vector3 e = view.transform.eulerAngles;
            Assert.Equal(30f, e.y, 2);
            // Upward pitch of 10 degrees shows as x = 350, because Unity reports negative Euler
            // angles wrapped into 0–360.
            Assert.Equal(350f, e.x, 2);
            Assert.Equal(0f, e.z, 2);
        }
        finally
        {
            Input.SetMouseButton(1, false);
            Object.DestroyImmediate(view.gameObject);
        }
    }
}
