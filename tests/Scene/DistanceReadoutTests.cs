/*
 * Checks the singleton distance readout. It is expected to place its root over the current
 * waypoint's screen point and to draw lines to the previous and next waypoints. The lines are
 * sized and angled in screen space, with labels kept upright and showing world distance in metres
 * with one decimal. The offset that maps screen points into the 1000×500 panel is only worked out
 * after about a quarter of a second, hence the frames waited first.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class DistanceReadoutTests
{
    [Fact]
    public void TheReadoutSitsOnTheCurrentWaypointWithLinesToItsNeighboursLabelledInMetres()
    {
        var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        var sceneRect = new GameObject("scene rect").AddComponent<SceneMainRectToCamera>();
        var host = new GameObject("readout", typeof(RectTransform));
        var readout = host.AddComponent<SingleInstanceMesureDistanceGrahpic>();
        var root = UiKit.Add<RectTransform>("root", host);
        root.sizeDelta = new Vector2(1000, 500);
        var inner = UiKit.Add<RectTransform>("inner", root.gameObject);
        UiKit.Set(readout, "root", inner);
        var lines = new RectTransform[2];
        var labels = new Text[2];
        for (int i = 0; i < 2; i++)
        {
            UiKit.Set(readout, i == 0 ? "from" : "to", lines[i] = UiKit.Add<RectTransform>("line", inner.gameObject));
            UiKit.Set(readout, i == 0 ? "txtFrom" : "txtTo", labels[i] = UiKit.Add<Text>("text", UiKit.Add<RectTransform>("label", lines[i].gameObject).gameObject));
        }
        // Worked distances: from (−2,0,10) to (0,0,10) is 2, and from (0,0,10) to (3,4,10) is
        // √(9+16) = 5. These give the labels "2.0米" and "5.0米".
        var places = new[] { new Vector3(-2, 0, 10), Vector3.forward * 10, new Vector3(3, 4, 10) };
        var points = System.Array.ConvertAll(places, p => new GameObject("1", typeof(BoxCollider)).AddComponent<w2sRoleNavPointAgent>());
        for (int i = 0; i < 3; i++) points[i].transform.position = places[i];
        try
        {
            // 0.25 秒后才按屏幕和面板算出偏移
            FrameKit.Frames(15);
            Assert.False(inner.gameObject.activeSelf);
            readout.Active();
            SingleInstanceMesureDistanceGrahpic.UpdateInfo(points[0], points[1], points[2]);
            // Screen points are taken 1.15 above each waypoint, where the readout is expected to
            // anchor.
            Vector2 current = camera.WorldToScreenPoint(places[1] + Vector3.up * 1.15f);
            Vector2 next = camera.WorldToScreenPoint(places[2] + Vector3.up * 1.15f);
            // The expected offset is the screen point minus half the gap between screen size and
            // panel size. That centres the 1000×500 root on the screen.
            Assert.Equal(current - new Vector2((Screen.width - 1000) / 2f, (Screen.height - 500) / 2f), inner.anchoredPosition);
            Assert.Equal((next - current).magnitude, lines[1].sizeDelta.x, 3);
            // The line to the next waypoint is as long as the screen distance and turned by its
            // angle from the right axis. The label's parent stays unrotated so the text reads
            // level.
            Assert.Equal(Vector2.Angle(Vector2.right, next - current), lines[1].eulerAngles.z, 2);
            Assert.Equal(Quaternion.identity, labels[1].transform.parent.rotation);
            Assert.Equal(("2.0米", "5.0米"), (labels[0].text, labels[1].text));
            // With no previous waypoint, the line to it is hidden.
            SingleInstanceMesureDistanceGrahpic.UpdateInfo(null, points[0], points[1]);
            Assert.False(lines[0].gameObject.activeSelf);
        }
        finally
        {
            FrameKit.Destroy(points);
            FrameKit.Destroy(readout, camera, sceneRect);
            // The static instance field is cleared so the next test does not find a destroyed
            // readout.
            UiKit.Set(typeof(SingleInstanceMesureDistanceGrahpic), "instance", null);
        }
    }
}
