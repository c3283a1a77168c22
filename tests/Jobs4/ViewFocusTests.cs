using System.Reflection;
using Battlehub.RTCommon;
using UnityEngine;
using Xunit;

namespace Jobs4
{
    [Collection("UnityEngine loop")]
    public class ViewFocusTests
    {
        [Fact]
        public void FocusingAnObjectBacksTheViewOffTwiceItsLargestScaledSizeAndLooksAtItsCentre()
        {
            var last = typeof(ViewTool_UserKeys).GetField("lastInstantiate", BindingFlags.Static | BindingFlags.NonPublic);
            var before = last.GetValue(null);
            var ball = new GameObject("view ball").transform;
            var box = GameObject.CreatePrimitive(PrimitiveType.Cube);
            try
            {
                ball.position = new Vector3(0, 6, -10);
                ball.eulerAngles = new Vector3(30, 0, 0);
                new ViewTool_UserKeys(ball);
                box.transform.position = new Vector3(5, 1, 5);
                box.transform.localScale = new Vector3(1, 2, 1);
                var target = box.AddComponent<ExposeToEditor>();
                var forward = ball.forward;

                ViewTool_UserKeys.SetFocusTarget(target);
                // 包围盒高 2, 缩放 2: 距离 4, 退后 8
                var expected = new Vector3(5, 1, 5) - forward * 8;
                Assert.Equal(expected.x, ball.position.x, 3);
                Assert.Equal(expected.y, ball.position.y, 3);
                Assert.Equal(expected.z, ball.position.z, 3);
                Assert.Equal(forward.x, ball.forward.x, 3);
                Assert.Equal(forward.y, ball.forward.y, 3);
                Assert.Equal(forward.z, ball.forward.z, 3);
            }
            finally
            {
                last.SetValue(null, before);
                Object.DestroyImmediate(box);
                Object.DestroyImmediate(ball.gameObject);
            }
        }
    }
}
