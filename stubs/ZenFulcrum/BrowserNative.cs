// Stand-in for ZenFulcrum.EmbeddedBrowser's BrowserNative: only its cursor shapes (the native browser
// side itself is not here).
namespace ZenFulcrum.EmbeddedBrowser
{
    public static class BrowserNative
    {
        public enum CursorType
        {
            Pointer,
            Cross,
            Hand,
            IBeam,
            Wait,
            Help,
            EastResize,
            NorthResize,
            NorthEastResize,
            NorthWestResize,
            SouthResize,
            SouthEastResize,
            SouthWestResize,
            WestResize,
            NorthSouthResize,
            EastWestResize,
            NorthEastSouthWestResize,
            NorthWestSouthEastResize,
            Move,
            VerticalText,
            Progress,
            NoDrop,
            Grab,
            Grabbing,
        }
    }
}
