/*
 * Serializable style record that CustomCursor hands to Cursor.SetCursor, holding a texture, a
 * hotspot and a mode that defaults to software rendering. CursorAnimation repeats the same fields
 * without being Serializable.
 */
using System;
using UnityEngine;

[Serializable]
public class CursorItem
{
    public CursorType type;
    public Texture2D cursor;
    public string Name = string.Empty;
    public Vector2 hotspot = Vector2.zero;
    public CursorMode cursorMode = CursorMode.ForceSoftware;
}
public class CursorAnimation
{
    public CursorType type;
    public Texture2D cursor;
    public string Name = string.Empty;
    public Vector2 hotspot = Vector2.zero;
    public CursorMode cursorMode = CursorMode.ForceSoftware;

}
