/*
 * A navigation-bar toggle bound to one EditorView profile. When the profile is set, the toggle
 * looks up its activation event, label and icon, then sizes itself to its content. Turning it on
 * applies the view's layout snapshot and state through EditorViewManager, then runs the event.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class EditorViewEntryToggle : DataStructClip
{
    private RectTransform m_Rect;

    public RectTransform Rect
    {
        get
        {
            if (!m_Rect)
            {
                m_Rect = transform as RectTransform;
            }
            return m_Rect;
        }
    }

    [SerializeField]
    private Text txtComponent;
    [SerializeField]
    private Image icon;

    private Action callback;

    private Toggle toggle;

    public EditorView Profile
    {
        get
        {
            return 
                activeObject as EditorView;
        }
    }

    /// <summary>
    /// toggle is assigned in DoLast, so this requires the profile to be set first. Setting isOn
    /// raises onValueChanged only when the value changes. Passing true calls the handler directly
    /// as well, and updateUIMethod runs in every case.
    /// </summary>
    public void SetActive(bool callback = false)
    {
        toggle.isOn = true;
        if (callback)
        {
            toggleValueChanged(true);
        }
        updateUIMethod();
    }

    protected override void OnItemWasSet()
    {
        // Each newly set entry moves to the front of its siblings.
        transform.SetAsFirstSibling();
        if (!string.IsNullOrEmpty(Profile.ActiveCallback))
        {
            callback = Global.Event.GetEvent(Profile.ActiveCallback);
        }
        else
        {
            // An empty action stands in when the profile names no event.
            callback = () =>
            {

            };
        }
        SetLabel(Profile.ButtonName);
        SetDetails(Profile.Icon);
        DoLast();
    }

    private void SetDetails(string icon)
    {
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
    /// For example, an icon 32 wide and text with a preferred width of 80 give 20+32+10+80 = 142.
    /// With the icon hidden, the width is 100.
    /// </summary>
    private void DoLast()
    {
        toggle = GetComponent<Toggle>();
        ToggleGroup tg = GetComponentInParent<ToggleGroup>();
        toggle.group = tg;
        toggle.onValueChanged.AddListener(toggleValueChanged);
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
    /// Only a change to on acts. Switching off does nothing here.
    /// </summary>
    private void toggleValueChanged(bool arg0)
    {
        if (arg0)
        {
            updateUIMethod();
            callback?.Invoke();
        }
    }

    private void updateUIMethod()
    {
        EditorViewManager.SetActiveLayout(Profile.snap);
        EditorViewManager.SetActiveState(Profile.ViewType);
    }

    private void SetLabel(string button)
    {
        txtComponent.text = button;
    }
}
