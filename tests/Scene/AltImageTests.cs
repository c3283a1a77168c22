/*
 * Checks that alt_Image keeps its target object at the host's position and rotation and shows or
 * hides it along with the host. It also checks that after InstantiateAltObject the original target
 * hides itself and the copy stored in "target" stays active.
 */
using UnityEngine;
using Xunit;

public class AltImageTests
{
    [Fact]
    public void TheAltObjectFollowsTheImageShowsWithItAndAReplacedCopyHidesItself()
    {
        var host = new GameObject("image");
        // The host stays inactive until the target is set, so the component's start-up code sees
        // the target.
        host.SetActive(false);
        var alt = host.AddComponent<alt_Image>();
        var target = new GameObject("alt");
        UiKit.Set(alt, "target", target);
        host.SetActive(true);
        host.transform.position = new Vector3(3, 4, 0);
        host.transform.rotation = Quaternion.Euler(0, 90, 0);
        EngineLoop.RunFrame();

        Assert.Equal(new Vector3(3, 4, 0), target.transform.position);
        Assert.True(Quaternion.Euler(0, 90, 0) == target.transform.rotation);
        host.SetActive(false);
        Assert.False(target.activeSelf);
        host.SetActive(true);
        Assert.True(target.activeSelf);

        // The copy replaces the "target" field, so the old object is expected to hide on the next
        // frame while the new one stays visible. All three objects are destroyed by hand at the
        // end.
        alt.InstantiateAltObject();
        EngineLoop.RunFrame();
        Assert.False(target.activeSelf);
        var copy = (GameObject)UiKit.Get(alt, "target");
        Assert.True(copy.activeSelf);
        Object.DestroyImmediate(copy);
        Object.DestroyImmediate(host);
        Object.DestroyImmediate(target);
    }
}
