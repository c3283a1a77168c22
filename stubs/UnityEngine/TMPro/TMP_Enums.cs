// Stand-in for TextMeshPro's enums (TMPro): alignment and style flags with TextMeshPro's numbers, which the project stores as ints.
using System;

namespace TMPro
{
    // Horizontal bits (left 1, centre 2, right 4, justified 8, flush 16, geometry 32) joined with vertical ones (top 256, middle 512, bottom 1024).
    public enum TextAlignmentOptions
    {
        TopLeft = 257,
        Top = 258,
        TopRight = 260,
        TopJustified = 264,
        TopFlush = 272,
        TopGeoAligned = 288,
        Center = 514,
        BottomLeft = 1025
    }

    [Flags]
    public enum FontStyles
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        Underline = 4
    }

    public enum AtlasPopulationMode
    {
        Dynamic = 1
    }
}
