/*
 * Checks that Editor3D_RolePath.UpdateNavPointLocation puts the marker off the hit point along the
 * surface normal, by a twentieth of the distance from the main camera to that point. The marker's
 * up axis is expected to point into the surface.
 */
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class PathPointerMarkerTests
{
    [Fact]
    public void TheWaypointMarkerStandsOffTheHitSurfaceByATwentiethOfTheCameraDistanceFacingIt()
    {
        var eye = new GameObject("main camera") { tag = "MainCamera" };
        var marker = new GameObject("marker");
        try
        {
            // The camera's low depth keeps it from being chosen over other cameras; its position
            // alone sets the distance.
            eye.AddComponent<Camera>().depth = -100;
            eye.transform.position = new Vector3(0, 20, 0);
            var hit = new RaycastHit { point = Vector3.zero, normal = Vector3.up };
            UiKit.Call(typeof(Editor3D_RolePath), "UpdateNavPointLocation", marker, hit);
            // The camera is 20 from the hit point, and 20 / 20 = 1 along the up normal gives (0,
            // 1, 0). The marker's up points down into the surface.
            Assert.Equal(new Vector3(0, 1, 0), marker.transform.position);
            Assert.True(Vector3.Distance(Vector3.down, marker.transform.up) < 1e-4f);

            hit = new RaycastHit { point = new Vector3(0, 10, 0), normal = Vector3.right };
            UiKit.Call(typeof(Editor3D_RolePath), "UpdateNavPointLocation", marker, hit);
            // The point (0, 10, 0) is 10 from the camera, and 10 / 20 = 0.5 along the right normal
            // gives (0.5, 10, 0).
            Assert.Equal(new Vector3(0.5f, 10, 0), marker.transform.position);
        }
        finally
        {
            Object.DestroyImmediate(marker);
            Object.DestroyImmediate(eye);
        }
    }
}
