/*
 * Applies several moves, resizes and a turn to one image through a single operation object and
 * checks the rect it leaves.
 */
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class CanvasItemDragTests
{
    [Fact]
    public void EachStepOfADragSetsTheStateAtItsStartPlusTheWholeChangeSoFar()
    {
        var image = UiKit.Add<VisionImageBehaviour>("image");
        try
        {
            image.Rect.anchoredPosition = new Vector2(10, 20);
            image.Rect.sizeDelta = new Vector2(100, 50);
            image.Rect.localEulerAngles = new Vector3(0, 0, 30);
            var op = new CanvasItemOperation(image);
            op.ApplyPositionChange(new Vector2(5, 5));
            op.ApplyPositionChange(new Vector2(8, -2));
            op.ApplySizeChange(new Vector2(20, 10));
            op.ApplySizeChange(new Vector2(-10, 0));
            UiKit.Call(op, "ApplyAngleZChange", 15f);
            // Each change is measured from the rect as it was when the operation was made, so the
            // later call wins: (10 + 8, 20 - 2) = (18, 18), 100 - 10 = 90 wide, and 30 + 15 = 45
            // degrees.
            Assert.Equal(new Vector2(18, 18), image.Rect.anchoredPosition);
            Assert.Equal(new Vector2(90, 50), image.Rect.sizeDelta);
            Assert.Equal(45f, image.Rect.localEulerAngles.z, 3);
        }
        finally { Object.DestroyImmediate(image.gameObject); }
    }
}
