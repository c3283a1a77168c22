/*
 * Cross-fades a Graphic toward EnterColor while hovered and toward ExitColor otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserHoveredObjectColor : UserDetectable
{
    [Tooltip("鼠标进入时候的颜色")]
    public Color EnterColor = new Color(0.3764f, 0.5725f, 0.9058f, 1);
    [Tooltip("鼠标离开时候的颜色")]
    public Color ExitColor = Color.white;
    public Graphic Graphic;
    public float FadeTime = 0.15f;
    private void Start()
    {
        if (Graphic)
            Graphic.color = Color.white;

        OnMouseEnter.AddListener(moouseEnterGraphic);
        OnMouseExit.AddListener(mouseExitGraphic);

        // Starts in the exit color, faded over FadeTime.
        mouseExitGraphic();
    }
    private void OnDestroy()
    {
        OnMouseEnter.RemoveAllListeners();
        OnMouseExit.RemoveAllListeners();
    }
    void mouseExitGraphic()
    {
        if (Graphic)
            Graphic.CrossFadeColor(ExitColor, FadeTime, true, true);
    }

    void moouseEnterGraphic()
    {
        if (Graphic)
            Graphic.CrossFadeColor(EnterColor, FadeTime, true, true);
    }
}
