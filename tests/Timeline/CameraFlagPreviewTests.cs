/*
 * Sets up a flag preview window with its camera, display, drag background and buttons, then opens
 * it on a camera flag. Opening pulls the window back on screen: from (100, 5000) it ends at (-30,
 * Screen.height - 200 - 10). The next frame puts the preview camera at the flag's position and
 * rotation. The window closes by itself once the playhead moves far enough from the time it opened
 * at.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class CameraFlagPreviewTests
{
    [Fact]
    public void APreviewWindowOpensOnScreenFollowsItsFlagAndClosesWhenThePlayheadMovesAway()
    {
        EditorMainKit.PutEditorData();
        EditorMainKit.PrepareProject();
        // Seek(0) fixes the opening time that the close check measures from.
        Player.Seek(0);
        var view = new MainView();
        var window = UiKit.Add<TimelineCamera_CameraFlagPreview>("flag preview");
        window.Rect.sizeDelta = new Vector2(300, 200);
        var previewCamera = new GameObject("preview camera").AddComponent<Camera>();
        UiKit.Set(window, "targetCamera", previewCamera);
        UiKit.Set(window, "targetDisplay", UiKit.Add<RawImage>("display", window.gameObject));
        UiKit.Set(window, "backGroundGraphic", UiKit.Add<Image>("background", window.gameObject).gameObject.AddComponent<DragableGraphic>());
        foreach (var name in new[] { "closeBtn", "restore", "apply" })
            UiKit.Set(window, name, UiKit.Add<Button>(name, window.gameObject));
        var flag = new GameObject("flag").AddComponent<Timeline_CameraFlagVisibleModel>();
        try
        {
            EngineLoop.RunFrame(0.02f);
            // The window stays hidden until SetOn.
            Assert.False(window.gameObject.activeSelf);
            flag.transform.position = new Vector3(1, 2, 3);
            flag.transform.rotation = Quaternion.Euler(10, 20, 0);
            window.bindTransform(flag);
            window.Rect.anchoredPosition = new Vector2(100, 5000);
            window.SetOn();
            // y is clamped to the screen height minus the window's 200 height and a 10 margin.
            Assert.Equal(new Vector2(-30, Screen.height - 200 - 10), window.Rect.anchoredPosition);

            EngineLoop.RunFrame(0.02f);
            Assert.Equal(new Vector3(1, 2, 3), previewCamera.transform.position);
            // Only the yaw of 20 from the flag's Euler(10, 20, 0) is checked.
            Assert.Equal(20f, previewCamera.transform.eulerAngles.y, 3);
            // 播放头离开打开时刻超过 0.3 秒就关
            foreach (var (time, open) in new[] { (0.2f, true), (0.5f, false) })
            {
                // 0.2 seconds from the opening time keeps the window open, and 0.5 seconds closes
                // it.
                Player.Seek(time);
                EngineLoop.RunFrame(0.02f);
                Assert.Equal(open, window.gameObject.activeSelf);
            }
        }
        finally
        {
            Player.Seek(0);
            // Destroys each object the test created, then disposes of the view.
            foreach (Component c in new Component[] { window, previewCamera, flag }) Object.DestroyImmediate(c.gameObject);
            view.Dispose();
        }
    }
}
