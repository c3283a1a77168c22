/*
 * Checks that CharacterBodyFollowCanvas, once SetCharacter hands it a character, finds the "Bip001
 * Head" bone under "Bip001", scales its canvas by 0.01 and puts a head-trace point at the head. It
 * also turns the canvas away from the main camera, rotating only about the up axis. The character
 * component is added disabled so its own Start does not run, and two engine frames pass before the
 * results are read.
 */
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class CharacterBodyCanvasTests
{
    [Fact]
    public void ACharacterGetsABodyCanvasWithAPointAtItsHeadThatTurnsOnlyAboutTheUpAxisAwayFromTheCamera()
    {
        var eye = new GameObject("main camera") { tag = "MainCamera" };
        var role = new GameObject("role");
        try
        {
            var camera = eye.AddComponent<Camera>();
            camera.depth = -100;
            eye.transform.position = new Vector3(10, 5, 0);
            var body = new GameObject("Bip001");
            body.transform.SetParent(role.transform);
            var head = new GameObject("Bip001 Head");
            head.transform.SetParent(body.transform);
            head.transform.localPosition = new Vector3(0, 1.6f, 0.1f);
            role.transform.position = new Vector3(0, 0, 0);
            // what CharacterBehaviour.Start does, without the scene it needs
            var character = role.AddComponent<CharacterBehaviour>();
            // Disabled so only the wiring done by SetCharacter takes effect, not the character's
            // own start-up.
            character.enabled = false;
            var follow = role.AddComponent<CharacterBodyFollowCanvas>();
            UiKit.Call(follow, "SetCharacter", character);
            EngineLoop.RunFrame();
            EngineLoop.RunFrame();

            Assert.Same(head.transform, follow.RoleHead);
            Assert.Equal(0.01f, follow.Rect.localScale.x, 5);
            var point = follow.HeadTrace.transform.localPosition;
            // The head's local (0, 1.6, 0.1) divided by the 0.01 canvas scale gives 160 on y and
            // 10 on z.
            Assert.Equal(160f, point.y, 2);
            Assert.Equal(10f, point.z, 2);

            // facing away from a camera on +x: forward is -x, with no pitch or roll
            var forward = follow.Rect.transform.forward;
            // The camera sits 5 units above the role; a forward y of 0 shows that height
            // difference is dropped from the turn.
            Assert.Equal(-1f, forward.x, 3);
            Assert.Equal(0f, forward.y, 3);
            Assert.Equal(0f, follow.Rect.transform.eulerAngles.x, 3);
        }
        finally
        {
            // Both objects are destroyed even when an assert fails, so a leftover
            // MainCamera-tagged object cannot turn up in a later Camera.main lookup.
            Object.DestroyImmediate(role);
            Object.DestroyImmediate(eye);
        }
    }
}
