/*
 * Checks PathEditorRotateRole: Enable shows the tool for a role, and each frame the role's forward
 * follows the mouse on the ground plane. A left click runs the confirm callback and hides the
 * tool. A right click hides it without calling the callback.
 */
using UnityEngine;
using Xunit;

public class PathEditorRotateRoleTests
{
    /// <summary>
    /// Presses and releases the button over two frames, so both the down frame and the up frame are
    /// seen.
    /// </summary>
    private static void Click(int button)
    {
        Input.SetMouseButton(button, true);
        EngineLoop.RunFrame();
        Input.SetMouseButton(button, false);
        EngineLoop.RunFrame();
    }

    [Fact]
    public void TheRoleTurnsOnTheGroundTowardTheMouseALeftClickConfirmsARightClickCancels()
    {
        var cam = new GameObject("cam") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        // The camera looks straight down, so screen right maps to world +x and screen top maps to
        // world +z.
        cam.transform.position = new Vector3(0, 10, 0);
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        var tool = new GameObject("rotate").AddComponent<PathEditorRotateRole>();
        var role = new GameObject("role").transform;
        role.position = new Vector3(0, 0, 0);
        EngineLoop.RunFrame();
        Assert.False(tool.gameObject.activeSelf);

        try
        {
            int confirmed = 0;
            PathEditorRotateRole.Enable(role, () => confirmed++);
            // A mouse at three quarters of the width lies to the right of the role, giving a flat
            // forward of +x.
            Input.mousePosition = new Vector3(Screen.width * 0.75f, Screen.height / 2f, 0);
            EngineLoop.RunFrame();
            Vector3 f = PathEditorRotateRole.Forward();
            Assert.Equal(1f, f.x, 3);
            Assert.Equal(0f, f.y, 3);
            Click(0);
            Assert.Equal(1, confirmed);
            Assert.False(tool.gameObject.activeSelf);

            PathEditorRotateRole.Enable(role, () => confirmed++);
            Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height * 0.9f, 0);
            // The right click cancels, so the counter stays at 1. The mouse near the top of the
            // screen still points along +z, and Forward is expected to report that.
            Click(1);
            Assert.Equal(1, confirmed);
            Assert.False(tool.gameObject.activeSelf);
            Assert.Equal(1f, PathEditorRotateRole.Forward().z, 3);
        }
        finally
        {
            Object.DestroyImmediate(cam);
            Object.DestroyImmediate(tool.gameObject);
            Object.DestroyImmediate(role.gameObject);
        }
    }
}
