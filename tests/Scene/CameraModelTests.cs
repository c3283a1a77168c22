/*
 * Tests Timeline_CameraFlagVisibleModel against a Timeline_Camera flags key. Binding a key and
 * calling UpdatePosition moves the model to the key's pose. Show only turns on the child renderer
 * once the static HideCamera3DModelRunning flag is off. Flush copies the model's moved position
 * back into the key and marks the timeline dirty.
 */
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class CameraModelTests
{
    [Fact]
    public void AKeyframesCameraModelStandsAtItsPoseShowsOnlyWhenAllowedAndWritesAMoveBack()
    {
        var host = new GameObject("timeline camera");
        var timeline = host.AddComponent<Timeline_Camera>();
        var model = new GameObject("camera model").AddComponent<Timeline_CameraFlagVisibleModel>();
        var lens = new GameObject("lens").AddComponent<MeshRenderer>();
        lens.transform.SetParent(model.transform);
        var key = new Timeline_Camera.FlagsDetail { position = new Vector3(1, 2, 3), rotation = Quaternion.Euler(0, 90, 0) };
        try
        {
            UiKit.Call(model, "bind", key);
            UiKit.Call(model, "UpdatePosition");
            Assert.Equal(key.position, model.transform.position);

            // While HideCamera3DModelRunning is on, Show leaves the lens renderer off. The flag is
            // static, so finally sets it back to true for other tests.
            model.Show();
            Assert.False(lens.enabled);
            UiKit.Set(typeof(Timeline_CameraFlagVisibleModel), "HideCamera3DModelRunning", false);
            model.Show();
            Assert.True(lens.enabled && model.isVisible);

            model.transform.position = new Vector3(4, 5, 6);
            // isDirty is cleared first, so the assertion after Flush shows that Flush itself set
            // it.
            UiKit.Set(timeline, "isDirty", false);
            UiKit.Call(model, "Flush");
            Assert.Equal(new Vector3(4, 5, 6), key.position);
            Assert.True((bool)UiKit.Get(timeline, "isDirty"));
        }
        finally
        {
            UiKit.Set(typeof(Timeline_CameraFlagVisibleModel), "HideCamera3DModelRunning", true);
            Object.DestroyImmediate(model.gameObject);
            Object.DestroyImmediate(host);
        }
    }
}
