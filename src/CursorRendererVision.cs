/*
 * Maps the embedded browser's current cursor kind onto the program's own CursorType values.
 * Whenever the base renderer signals a cursor change, this object registers itself with
 * CustomCursor as the controller, and GetCursor and InControl then report the mapped shape and
 * whether it is active.
 */
using System;
using ZenFulcrum.EmbeddedBrowser;
public class CursorRendererVision : CursorRendererBase, ICursorDriver
{
    /// <summary>
    /// Read fresh from BrowserCursor on every access, so GetCursor always reflects the browser's
    /// latest cursor and nothing is cached here.
    /// </summary>
    private BrowserNative.CursorType browserType=>BrowserCursor.CursorType;
    public string DriverName => "CursorRendererVision";

    /// <summary>
    /// Follows the GameObject's active-in-hierarchy state, so deactivating this object or any of
    /// its parents makes it report false.
    /// </summary>
    public bool InControl => this.gameObject.activeInHierarchy;

    public CursorType GetCursor()
    {
        // Several browser kinds collapse onto one shape: both directions of a resize axis share a
        // Zoom value (SouthEastResize uses Zoom_TopLeft like NorthWestResize, the same diagonal).
        // Cross, the two-way diagonal resizes and any unlisted value fall back to Normal.
        return browserType switch
        {
            BrowserNative.CursorType.Pointer => CursorType.Normal,
            BrowserNative.CursorType.Cross => CursorType.Normal,
            BrowserNative.CursorType.Hand => CursorType.Hand_Point,
            BrowserNative.CursorType.IBeam => CursorType.TextInput,
            BrowserNative.CursorType.Wait => CursorType.Wait,
            BrowserNative.CursorType.Help => CursorType.Hand_Point,
            BrowserNative.CursorType.EastResize => CursorType.Zoom_Horizontal,
            BrowserNative.CursorType.NorthResize => CursorType.Zoom_Vertical,
            BrowserNative.CursorType.NorthEastResize => CursorType.Zoom_TopRight,
            BrowserNative.CursorType.NorthWestResize => CursorType.Zoom_TopLeft,
            BrowserNative.CursorType.SouthResize => CursorType.Zoom_Vertical,
            BrowserNative.CursorType.SouthEastResize => CursorType.Zoom_TopLeft,
            BrowserNative.CursorType.SouthWestResize => CursorType.Zoom_TopRight,
            BrowserNative.CursorType.WestResize => CursorType.Zoom_Horizontal,
            BrowserNative.CursorType.NorthSouthResize => CursorType.Zoom_Vertical,
            BrowserNative.CursorType.EastWestResize => CursorType.Zoom_Horizontal,
            BrowserNative.CursorType.NorthEastSouthWestResize => CursorType.Normal,
            BrowserNative.CursorType.NorthWestSouthEastResize => CursorType.Normal,
            BrowserNative.CursorType.Move => CursorType.Move,
            BrowserNative.CursorType.VerticalText => CursorType.TextInput,
            BrowserNative.CursorType.Progress => CursorType.Wait,
            BrowserNative.CursorType.NoDrop => CursorType.Hand_Stop,
            BrowserNative.CursorType.Grab => CursorType.Hand,
            BrowserNative.CursorType.Grabbing => CursorType.Hand_Point,
            _ => CursorType.Normal,
        };
    }

    protected override void CursorChange()
    {
        // Runs on each cursor change reported by the base class, re-registering this driver each
        // time.
        CustomCursor.RegisterController(this);
    }
}
