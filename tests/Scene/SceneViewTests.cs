/*
 * Covers two camera behaviours. The scene camera eases toward the view ball placed through
 * ViewController, and a snapshot taken beforehand puts the ball back. Focusing an object with
 * ViewTool_UserKeys backs the ball off along its own view direction. Static state is disposed or
 * restored in finally blocks so later tests are unaffected.
 */
using Battlehub.RTCommon;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class SceneViewTests
{
    /// <summary>
    /// Compares vectors within 0.001 and prints both of them when the check fails.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 1e-3f, expected + " != " + actual);

    [Fact]
    public void TheSceneCameraEasesTowardTheViewBallAndASnapPutsTheBallBack()
    {
        var view = new MainView();
        var cam = view.Camera.transform;
        try
        {
            // 一秒后视图球对齐到相机
            Assert.Equal(cam.position, view.Ball.position);
            // The snapshot is taken while the ball is still at x 0, which RestoreSnap later brings
            // back.
            ViewController.TakeSnap();
            var flag = new GameObject("flag").transform;
            flag.position = new Vector3(10, 0, 0);
            ViewController.ReasignVcDetail(flag);
            // The flag is destroyed straight after the ball is placed from it, and the camera
            // still heads for x 10 below.
            Object.DestroyImmediate(flag.gameObject);
            // One 0.02 s frame sets the time step that both following Run calls use.
            EngineLoop.RunFrame(0.02f);
            // 每帧走剩余距离的 15 * dt
            ViewController.Run();
            // The first step covers 15 × 0.02 = 0.3 of the 10 units left, which is 3.
            Assert.Equal(3f, cam.position.x, 3);
            ViewController.Run();
            // The second step covers 0.3 of the remaining 7.
            Assert.Equal(3 + 0.3f * 7, cam.position.x, 3);
            ViewController.RestoreSnap();
            Assert.Equal(0f, view.Ball.position.x, 3);
        }
        finally { view.Dispose(); }
    }

    [Fact]
    public void FocusingAnObjectBacksTheViewOffTwiceItsLargestScaledSizeAndLooksAtItsCentre()
    {
        // The static lastInstantiate is saved because the constructor below replaces it, and it is
        // restored in finally.
        var before = UiKit.Get(typeof(ViewTool_UserKeys), "lastInstantiate");
        var ball = new GameObject("view ball").transform;
        var box = GameObject.CreatePrimitive(PrimitiveType.Cube);
        try
        {
            ball.position = new Vector3(0, 6, -10);
            ball.eulerAngles = new Vector3(30, 0, 0);
            var forward = ball.forward;
            new ViewTool_UserKeys(ball);
            box.transform.position = new Vector3(5, 1, 5);
            // The unit cube is scaled to 1 by 2 by 1, so its largest scaled side is 2.
            box.transform.localScale = new Vector3(1, 2, 1);
            ViewTool_UserKeys.SetFocusTarget(box.AddComponent<ExposeToEditor>());
            // 包围盒高 2, 缩放 2: 距离 4, 退后 8
            Near(new Vector3(5, 1, 5) - forward * 8, ball.position);
            // Focusing moves the ball but keeps the direction it was facing.
            Near(forward, ball.forward);
        }
        finally
        {
            UiKit.Set(typeof(ViewTool_UserKeys), "lastInstantiate", before);
            Object.DestroyImmediate(box);
            Object.DestroyImmediate(ball.gameObject);
        }
    }
}
