using UnityEngine;
using Xunit;

namespace Jobs4
{
    [Collection("UnityEngine loop")]
    public class SceneViewEaseTests
    {
        [Fact]
        public void TheSceneCameraEasesTowardTheViewBallAndASnapPutsTheBallBack()
        {
            var view = new MainView();
            var cam = view.Camera.gameObject;
            var ball = view.Ball;
            try
            {
                Assert.Same(view.Camera, Camera.main);
                // 一秒后视图球对齐到相机
                Assert.Equal(cam.transform.position, ball.position);

                ViewController.TakeSnap();
                var target = new GameObject("flag").transform;
                target.position = new Vector3(10, 0, 0);
                ViewController.ReasignVcDetail(target);
                Object.DestroyImmediate(target.gameObject);
                EngineLoop.RunFrame(0.02f);
                ViewController.Run();
                // 每帧走剩余距离的 15 * dt
                Assert.Equal(0.3f * 10, cam.transform.position.x, 3);
                ViewController.Run();
                Assert.Equal(3 + 0.3f * 7, cam.transform.position.x, 3);

                ViewController.RestoreSnap();
                Assert.Equal(0f, ball.position.x, 3);
            }
            finally
            {
                view.Dispose();
            }
        }
    }
}
