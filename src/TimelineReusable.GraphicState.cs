/*
 * Holds a serializable four-state color set with a white-to-grey default, plus plain hover, press,
 * active and drag flags for reusable timeline graphics.
 */
using UnityEngine;

[System.Serializable]
struct ColorBlockBasic
{
    public Color Normal, Hovered, Pressed, Disabled;

    [LitJson.IgnoreAttribute]
    public static ColorBlockBasic Default
    {
        get
        {
            return new ColorBlockBasic
            {
                Normal = Color.white,
                Hovered = new Color(0.9f, 0.9f, 0.9f),
                Pressed = new Color(0.75f, 0.75f, 0.75f),
                Disabled = Color.grey
            };
        }
    }
}

public class GraphicStateBase
{
    public bool isHovered, isPressed, isActived, isDraging;
}
