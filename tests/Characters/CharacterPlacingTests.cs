/*
 * Drives CharacterDeployHelper with simulated mouse input, one 0.02 s engine frame at a time. The
 * placing marker follows the ground under the mouse. A left press and release that moves the mouse
 * does not confirm. A right click cancels and destroys the helper, and a still left click confirms
 * the position and also removes the helper. The Data asset's NamedPrefabs is swapped for a single
 * object named "placeCharacterMesh" and restored afterwards, and all input state is released at
 * the end.
 */
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class CharacterPlacingTests
{
    /// <summary>
    /// Each change gets its own frame, so the helper sees the press and the release in separate
    /// updates.
    /// </summary>
    static void Press(int button, bool down)
    {
        Input.SetMouseButton(button, down);
        EngineLoop.RunFrame(0.02f);
    }

    [Fact]
    public void APlacingMarkerFollowsTheGroundAndALeftClickConfirmsItWhileADragOrARightClickDoesNot()
    {
        EditorAssets.Put();
        var data = Resources.Load("Data/Data");
        var oldPrefabs = UiKit.Get(data, "NamedPrefabs");
        var mesh = new GameObject("placeCharacterMesh");
        // The only named prefab is an empty object called "placeCharacterMesh".
        UiKit.Set(data, "NamedPrefabs", new[] { mesh });
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 10, -10);
        cam.transform.LookAt(new Vector3(0, 0, 0));
        // The camera at (0, 10, -10) looks at the origin, so a ray through the screen centre meets
        // the ground at the origin; that is why y and z are expected to be 0.
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        Vector3? confirmed = null;
        int cancelled = 0;
        try
        {
            CharacterDeployHelper.CreateDeploy((p, q) => confirmed = p, (p, q) => cancelled++);
            var helper = Object.FindObjectOfType<CharacterDeployHelper>();
            EngineLoop.RunFrame(0.02f);
            Assert.NotNull(helper.transform.Find("navMesh"));
            Assert.Equal(0f, helper.transform.position.y, 3);
            Assert.Equal(0f, helper.transform.position.z, 2);
            // 只保留水平朝向
            Assert.Equal(0f, helper.transform.eulerAngles.x, 2);

            // 按下后移动了超过 2 像素: 不算点击
            Press(0, true);
            // 10 pixels is more than the 2-pixel limit named above.
            Input.mousePosition += new Vector3(10, 0, 0);
            Press(0, false);
            Assert.Null(confirmed);
            // Unity's bool conversion is true while the helper has not been destroyed.
            Assert.True(helper);

            Press(1, true);
            Press(1, false);
            Assert.Equal(1, cancelled);
            // After the right click the helper has been destroyed, so it converts to false.
            Assert.False(helper);

            // The first helper is gone, so a new one is created for the left-click case.
            CharacterDeployHelper.CreateDeploy((p, q) => confirmed = p, (p, q) => cancelled++);
            EngineLoop.RunFrame(0.02f);
            Press(0, true);
            Press(0, false);
            Assert.NotNull(confirmed);
            Assert.Equal(0f, confirmed.Value.y, 3);
            Assert.Null(Object.FindObjectOfType<CharacterDeployHelper>());
        }
        finally
        {
            // Buttons are released and the mouse reset, then a frame is run, so no held input
            // carries into later tests.
            Input.SetMouseButton(0, false);
            Input.SetMouseButton(1, false);
            Input.mousePosition = Vector3.zero;
            EngineLoop.RunFrame(0.02f);
            foreach (var h in Object.FindObjectsOfType<CharacterDeployHelper>()) Object.DestroyImmediate(h.gameObject);
            UiKit.Set(data, "NamedPrefabs", oldPrefabs);
            Object.DestroyImmediate(mesh);
            Object.DestroyImmediate(cam);
        }
    }
}
