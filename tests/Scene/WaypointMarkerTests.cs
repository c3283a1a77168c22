/*
 * Builds two screen markers, each with a label and a ring image, and one navigation point in front
 * of a main camera. Update with the agent names the marker after the point and places it at the
 * point's screen position 1.15 units higher. A point behind the camera hides the marker at zero
 * scale, and hover and hold tint the rings. Destroying the point marks the marker clear until
 * Enable is called, and the static lastActived is reset in finally.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class WaypointMarkerTests
{
    static w2sIndexField4RoleNavAgent Marker(string name, out Image ring)
    {
        var go = new GameObject(name, typeof(RectTransform));
        // The marker stays inactive while its label and ring are assigned.
        go.SetActive(false);
        var marker = go.AddComponent<w2sIndexField4RoleNavAgent>();
        UiKit.Set(marker, "indexLabel", UiKit.Add<Text>("label", go));
        ring = UiKit.Add<Image>("ring", go);
        UiKit.Set(marker, "ringGraphics", new Graphic[] { ring });
        return marker;
    }

    [Fact]
    public void AWaypointMarkerTracksItsPointOnScreenHidesBehindTheCameraAndTintsOnHoverAndHold()
    {
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        var point = new GameObject("3", typeof(BoxCollider));
        var agent = point.AddComponent<w2sRoleNavPointAgent>();
        point.transform.position = new Vector3(0, 0, 5);
        var a = Marker("a", out var ringA);
        var b = Marker("b", out var ringB);
        try
        {
            a.Update(agent);
            Assert.Equal("3", a.name);
            // The expected anchor is the screen position of the point raised by 1.15 on y.
            Vector2 screen = cam.GetComponent<Camera>().WorldToScreenPoint(new Vector3(0, 1.15f, 5));
            Assert.Equal(screen, a.Rect.anchoredPosition);
            Assert.Equal(Vector3.one, a.transform.localScale);

            point.transform.position = new Vector3(0, 0, -5);
            UiKit.Call(a, "Update");
            // At z −5 the point is behind the camera at the origin, so the marker is scaled to
            // zero. It is not marked clear because the point still exists.
            Assert.Equal(Vector3.zero, a.transform.localScale);
            Assert.False(a.markAsClear());

            var normal = Color.white;
            // Unity's Color times a float scales alpha too, so the hover tint is (0, 0, 0.75,
            // 0.75).
            var enter = Color.blue * 0.75f;
            a.OnPointerEnter(UiKit.Pointer());
            Assert.Equal(enter, ringA.color);
            b.OnPointerEnter(UiKit.Pointer());
            // Hovering b returns a's ring to normal while b takes the hover tint.
            Assert.Equal(normal, ringA.color);
            Assert.Equal(enter, ringB.color);

            // 按住时悬停变化不改颜色; 按住超过半秒松开不算点击
            b.OnPointerDown(UiKit.Pointer());
            Assert.Equal(Color.blue, ringB.color);
            a.OnPointerEnter(UiKit.Pointer());
            Assert.Equal(Color.blue, ringB.color);
            EngineLoop.RunFrame(0.6f);
            b.OnPointerUp(UiKit.Pointer());
            // After the long hold, release puts the ring back to normal.
            Assert.Equal(normal, ringB.color);

            Object.DestroyImmediate(point);
            UiKit.Call(a, "Update");
            // Once the point is gone, Update marks the marker clear, and Enable resets the mark.
            Assert.True(a.markAsClear());
            a.Enable();
            Assert.False(a.markAsClear());
        }
        finally
        {
            // The point may already be destroyed inside the try block, and a destroyed Unity
            // object tests false here.
            if (point) Object.DestroyImmediate(point);
            UiKit.Set(typeof(w2sIndexField4RoleNavAgent), "lastActived", null);
            Object.DestroyImmediate(a.gameObject);
            Object.DestroyImmediate(b.gameObject);
            Object.DestroyImmediate(cam);
        }
    }
}
