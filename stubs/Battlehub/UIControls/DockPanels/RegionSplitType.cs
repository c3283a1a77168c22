// Stand-in for the runtime-editor asset (Battlehub.UIControls.DockPanels): where a new window docks beside a region.
namespace Battlehub.UIControls.DockPanels
{
    public enum RegionSplitType
    {
        None,
        Left,
        Top,
        Right,
        Bottom,
    }
}
