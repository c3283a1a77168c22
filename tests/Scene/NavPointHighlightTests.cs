/*
 * Checks that a nav point handle turns its material to the "actived" colour while the mouse is
 * over its collider. Once a press starts on it, it stays lit while the button is held, even if the
 * mouse moves away, and goes back to the "notActived" colour on release.
 */
using UnityEngine;
using Xunit;

public class NavPointHighlightTests
{
    [Fact]
    public void TheHandleLightsUnderTheMouseAndStaysLitWhileAPressThatBeganOnItIsHeld()
    {
        var cam = new GameObject("cam") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        // The camera looks straight down from 10 above, so the screen centre hits the box at the
        // origin, while 0.9 of the width misses it.
        cam.transform.position = new Vector3(0, 10, 0);
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        var body = new GameObject("body");
        var renderer = body.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = new Material(Shader.Find("Standard"));
        var collider = body.AddComponent<BoxCollider>();
        var handle = body.AddComponent<w2sRoleNavPointAgentSelfRotate>();
        UiKit.Set(handle, "body", collider);
        UiKit.Set(handle, "actived", Color.yellow);
        UiKit.Set(handle, "notActived", Color.gray);
        Vector3 onIt = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        Vector3 away = new Vector3(Screen.width * 0.9f, Screen.height / 2f, 0);
        try
        {
            Input.mousePosition = away;
            EngineLoop.RunFrame();
            Assert.Equal(Color.gray, renderer.material.color);
            Input.mousePosition = onIt;
            EngineLoop.RunFrame();
            Assert.Equal(Color.yellow, renderer.material.color);

            // The press begins over the handle, so it is expected to stay lit after the mouse
            // moves off it.
            Input.SetMouseButton(0, true);
            EngineLoop.RunFrame();
            Input.mousePosition = away;
            EngineLoop.RunFrame();
            Assert.Equal(Color.yellow, renderer.material.color);
            // Releasing away from the handle ends the hold and the colour goes back to gray.
            Input.SetMouseButton(0, false);
            EngineLoop.RunFrame();
            Assert.Equal(Color.gray, renderer.material.color);
        }
        finally
        {
            Input.SetMouseButton(0, false);
            Object.DestroyImmediate(cam);
            Object.DestroyImmediate(body);
        }
    }
}
