/*
 * Tab whose look is a set of Graphics recolored together: SetItemActive paints all of them with
 * activeColor, SetItemDeactive with deactivedColor, and Start begins deactivated after
 * ClickableItem's own setup.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraModeTypeTab : ClickableItem
{
    /// <summary>
    /// An empty array makes both setters do nothing.
    /// </summary>
    [SerializeField] private Graphic[] graphics;
    [SerializeField] private Color activeColor;
    [SerializeField] private Color deactivedColor;

    protected override void Start()
    {
        base.Start();
        SetItemDeactive();
    }

    public void SetItemActive()
    {
        foreach (var graphic in graphics)
        {
            graphic.color = activeColor;
        }
    }

    public void SetItemDeactive()
    {
        foreach (var graphic in graphics)
        {
            graphic.color = deactivedColor;
        }
    }
}
