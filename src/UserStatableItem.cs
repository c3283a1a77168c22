/*
 * Colors a main Graphic and an icon Graphic for normal, hovered and pressed states. A static field
 * holds the single hovered item, and entering an item sends exit to the previously hovered one. A
 * press switches to pressed colors. A release switches to hovered or normal colors depending on
 * whether the pointer is still over the item. An exit while pressed keeps the pressed colors until
 * release.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UserStatableItem : UserInteractableItem, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Shared by all instances; isHovered compares against it, so only one item counts as hovered.
    /// </summary>
    static UserStatableItem lastEnter;
    static UserStatableItem lastPress;
    [SerializeField]
    protected Evravel.ColorBlock main;
    [SerializeField]
    protected Evravel.ColorBlock icon;
    [SerializeField]
    protected Graphic Graphic;
    [SerializeField]
    protected Graphic iconGraphic;
    protected bool ispressed;
    protected bool isHovered => this == lastEnter;

    protected override void Start()
    {
        // Both Graphic and iconGraphic must be assigned, because every state setter writes to
        // both.
        SetStateNornal();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        lastPress = this;
        OnBeginPress();
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Runs even when the previous item is this one, which then receives exit followed by
        // enter.
        if (lastEnter != null) lastEnter.OnPointerExit();
        lastEnter = this;
        lastEnter.OnPointerEnter();
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        if (lastEnter == this)
        {
            lastEnter = null;
            OnPointerExit();
        }
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        // Runs for whichever item receives the up event, whatever lastPress holds.
        OnEndPress();
    }

    protected void SetStatePressed()
    {
        Graphic.color = main.Pressed;
        iconGraphic.color = icon.Pressed;
    }
    protected void SetStateNornal()
    {
        Graphic.color = main.Normal;
        iconGraphic.color = icon.Normal;
    }
    protected void SetStateHovered()
    {
        Graphic.color = main.OnHover;
        iconGraphic.color = icon.OnHover;
    }

    protected virtual void OnBeginPress()
    {
        ispressed = true;
        SetStatePressed();
    }
    /// <summary>
    /// For example, press, drag outside, release: the exit was skipped while pressed, so the
    /// release finds the item not hovered and shows normal.
    /// </summary>
    protected virtual void OnEndPress()
    {
        ispressed = false;
        if (isHovered)
        {
            SetStateHovered();
        }
        else
        {
            SetStateNornal();
        }
    }

    protected virtual void OnPointerEnter()
    {
        SetStateHovered();
    }
    protected virtual void OnPointerExit()
    {
        if (ispressed)
        {
            // Keeps the pressed colors while the button is held outside the item.
            return;
        }
        SetStateNornal();
    }
}
