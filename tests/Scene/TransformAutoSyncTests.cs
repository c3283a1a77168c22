/*
 * Checks that after one frame a TransformAutoSync frame copies its target RectTransform's anchored
 * position, scale and rotation, and takes the target's size plus 3 on each axis.
 */
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class TransformAutoSyncTests
{
    [Fact]
    public void AFrameFollowsItsTargetEachPhysicsStepThreeUnitsLarger()
    {
        var target = new GameObject("target", typeof(RectTransform)).GetComponent<RectTransform>();
        var frame = new GameObject("frame", typeof(RectTransform)).AddComponent<TransformAutoSync>();
        frame.target = target;
        target.sizeDelta = new Vector2(100, 40);
        target.anchoredPosition = new Vector2(12, -7);
        target.localScale = new Vector3(2, 2, 1);
        target.localRotation = Quaternion.Euler(0, 0, 30);
        EngineLoop.RunFrame(0.05f);

        var rt = (RectTransform)frame.transform;
        // The 100 by 40 target gives a frame of 103 by 43.
        Assert.Equal(new Vector2(103, 43), rt.sizeDelta);
        Assert.Equal(new Vector2(12, -7), rt.anchoredPosition);
        Assert.Equal(new Vector3(2, 2, 1), rt.localScale);
        Assert.Equal(target.localRotation, rt.localRotation);
        Object.DestroyImmediate(frame.gameObject);
        Object.DestroyImmediate(target.gameObject);
    }
}
