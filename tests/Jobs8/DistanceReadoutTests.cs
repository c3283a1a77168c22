using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jobs8
{
    [Collection("UnityEngine loop")]
    public class DistanceReadoutTests
    {
        [Fact]
        public void TheReadoutSitsOnTheCurrentWaypointWithLinesToItsNeighboursLabelledInMetres()
        {
            var cam = new GameObject("Main Camera") { tag = "MainCamera" };
            var camera = cam.AddComponent<Camera>();
            var sceneRect = new GameObject("scene rect").AddComponent<SceneMainRectToCamera>();
            var host = new GameObject("readout", typeof(RectTransform));
            host.SetActive(false);
            var readout = host.AddComponent<SingleInstanceMesureDistanceGrahpic>();
            var root = UiKit.Add<RectTransform>("root", host);
            root.sizeDelta = new Vector2(1000, 500);
            var inner = UiKit.Add<RectTransform>("inner", root.gameObject);
            var lines = new RectTransform[2];
            var labels = new Text[2];
            for (int i = 0; i < 2; i++)
            {
                lines[i] = UiKit.Add<RectTransform>("line" + i, inner.gameObject);
                labels[i] = UiKit.Add<Text>("text", UiKit.Add<RectTransform>("label", lines[i].gameObject).gameObject);
            }
            UiKit.Set(readout, "root", inner);
            UiKit.Set(readout, "from", lines[0]);
            UiKit.Set(readout, "to", lines[1]);
            UiKit.Set(readout, "txtFrom", labels[0]);
            UiKit.Set(readout, "txtTo", labels[1]);
            var points = new w2sRoleNavPointAgent[3];
            var places = new[] { new Vector3(-2, 0, 10), Vector3.forward * 10, new Vector3(3, 4, 10) };
            for (int i = 0; i < 3; i++)
            {
                points[i] = new GameObject((i + 1).ToString(), typeof(BoxCollider)).AddComponent<w2sRoleNavPointAgent>();
                points[i].transform.position = places[i];
            }
            try
            {
                host.SetActive(true);
                EngineLoop.RunFrame(0.02f);
                Assert.Same(readout, SingleInstanceMesureDistanceGrahpic.GetInstance());
                Assert.False(inner.gameObject.activeSelf);
                for (int i = 0; i < 15; i++) EngineLoop.RunFrame(0.02f);
                readout.Active();
                SingleInstanceMesureDistanceGrahpic.UpdateInfo(points[0], points[1], points[2]);

                Vector2 offset = new Vector2((Screen.width - 1000) / 2f, (Screen.height - 500) / 2f);
                Vector2 current = camera.WorldToScreenPoint(places[1] + Vector3.up * 1.15f);
                Vector2 next = camera.WorldToScreenPoint(places[2] + Vector3.up * 1.15f);
                Assert.Equal(current - offset, inner.anchoredPosition);
                Assert.Equal((next - current).magnitude, lines[1].sizeDelta.x, 3);
                Assert.Equal(Vector2.Angle(Vector2.right, next - current), lines[1].eulerAngles.z, 2);
                Assert.Equal(Quaternion.identity, labels[1].transform.parent.rotation);
                Assert.Equal("5.0米", labels[1].text);
                Assert.Equal("2.0米", labels[0].text);

                // 第一个路点没有上一个: 只剩去下一个的线
                SingleInstanceMesureDistanceGrahpic.UpdateInfo(null, points[0], points[1]);
                Assert.False(lines[0].gameObject.activeSelf);
                Assert.True(lines[1].gameObject.activeSelf);
            }
            finally
            {
                foreach (var p in points) Object.DestroyImmediate(p.gameObject);
                Object.DestroyImmediate(host);
                Object.DestroyImmediate(cam);
                Object.DestroyImmediate(sceneRect.gameObject);
                Kit.Set(typeof(SingleInstanceMesureDistanceGrahpic), "instance", null);
            }
        }
    }
}
