/*
 * Checks that a PointerSelector bound to a PointBinder writes moves back into the binder's point
 * and calls its changeCallback, while turning and scaling leave the binder alone. It also checks
 * how scale values are limited. The static uiShader is shared by every pointer, so it is filled in
 * only when empty and then put back in finally.
 */
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class PointerHandleTests
{
    [Fact]
    public void MovingThePointerWritesTheNewPointBackButTurningOrScalingDoesNot()
    {
        // 材质已由先前的指针建好 (共享的静态材质), 这里不再从编辑器资源中读取
        var before = UiKit.Get(typeof(PointerSelector), "uiShader");
        if (before == null) UiKit.Set(typeof(PointerSelector), "uiShader", Shader.Find("Battlehub/RTHandles/Models/ArrowShader"));
        var pointer = new GameObject("pointer").AddComponent<PointerSelector>();
        try
        {
            var moves = 0;
            // The callback counts how often the pointer reports a move, and exactly one move is
            // expected.
            var binder = new PointBinder { point = new Vector3(1, 2, 3), changeCallback = p => moves++ };
            UiKit.Call(pointer, "SetBinder", binder);
            Assert.Equal(new Vector3(1, 2, 3), pointer.GetPosition());
            pointer.SetPosition(new Vector3(4, 0, 4));
            pointer.SetEulerAngles(new Vector3(0, 45, 0));
            pointer.SetLocalScale(500);
            // After one move, one turn and one scale, only the move reached the binder. A
            // requested scale of 500 is reported as 100.
            Assert.Equal((new Vector3(4, 0, 4), 1, 100f), (binder.point, moves, pointer.GetScale()));
            pointer.SetLocalScale(0);
            // A scale of zero still ends up as a local scale of 0.01 on each axis rather than
            // zero.
            Assert.Equal(Vector3.one * 0.01f, pointer.transform.localScale);
        }
        finally
        {
            UiKit.Set(typeof(PointerSelector), "uiShader", before);
            Object.DestroyImmediate(pointer.gameObject);
        }
    }
}
