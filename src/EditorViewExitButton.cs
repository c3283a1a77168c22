/*
 * A label-and-icon button that runs a one-shot callback and hides itself when clicked.
 * EditorViewManager creates these from a template, calling SetLabel, SetDetails and then DoLast,
 * and finds them by label text.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class EditorViewExitButton : RectMonoBehaviour
{
    [SerializeField]
    private Text txtComponent;
    [SerializeField]
    private Image icon;

    Action callback;

    internal void SetDetails(Action clickCallback, string icon)
    {
        // The callback is stored before the sprite check, so a missing icon still leaves the click
        // action in place.
        callback = clickCallback;
        var spr = Global.Data.GetSpriteByName(icon);
        if (!spr)
        {
            this.icon.gameObject.SetActive(false);
            return;
        }
        this.icon.sprite = spr;
        this.icon.SetNativeSize();
    }

    /// <summary>
    /// The width is computed like the view toggle's: 20, plus the icon width and 10 when the icon
    /// is shown, plus the text's preferred width. It needs the label and icon set beforehand.
    /// </summary>
    internal void DoLast()
    {
        GetComponent<Button>().onClick.AddListener(buttonClicked);
        float width = 20f;
        if (icon.gameObject.activeInHierarchy)
        {
            width += icon.rectTransform.rect.width;
            width += 10f;
        }
        width += txtComponent.preferredWidth;

        var v2 = Rect.rect.size;
        v2.x = width;

        Rect.sizeDelta = v2;
    }

    /// <summary>
    /// Hiding the button lets the manager's inactive-button sweep remove it. Clearing the callback
    /// keeps it from running a second time through callClickEvent.
    /// </summary>
    private void buttonClicked()
    {
        gameObject.SetActive(false);
        callback?.Invoke();
        callback = null;
    }

    internal void SetLabel(string button)
    {
        txtComponent.text = button;
    }

    internal bool CheckLabel(string btn)
    {
        return string.Equals(txtComponent.text, btn);
    }

    internal void callClickEvent()
    {
        buttonClicked();
    }
}
