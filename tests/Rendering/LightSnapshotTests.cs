/*
 * Checks that LightSnapshot.TakeShot copies a spot light's type, intensity, colour and spot angle,
 * so changing the light afterwards (intensity 2 to 5, red to blue) leaves the shot as it was.
 */
using UnityEngine;
using Xunit;

public class LightSnapshotTests
{
    [Fact]
    public void ASnapshotKeepsTheLightAsItWasWhenTaken()
    {
        var light = new GameObject("lamp").AddComponent<Light>();
        light.type = LightType.Spot;
        light.intensity = 2f;
        light.color = Color.red;
        light.spotAngle = 45f;

        var shot = LightSnapshot.TakeShot(light);
        light.intensity = 5f;
        light.color = Color.blue;

        Assert.Equal(LightType.Spot, shot.type);
        Assert.Equal(2f, shot.intensity);
        Assert.Equal(Color.red, shot.color);
        Assert.Equal(45f, shot.spotAngle);
        Object.DestroyImmediate(light.gameObject);
    }
}
