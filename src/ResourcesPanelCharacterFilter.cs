/*
 * Filter bar for a character resource panel: a keyword field and four dropdowns whose options come
 * from the enclosing ResourcesPanelCharacter each time the bar is enabled. Any edit or selection
 * only raises a dirty flag. The next Update clears it and sends the keyword text to the parent's
 * SetFilterString, so several changes in one frame produce one call.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;

public class ResourcesPanelCharacterFilter:RectMonoBehaviour
{
    private ResourcesPanelCharacter parent;
    [SerializeField] UnityEngine.UI.InputField keywordInputField;
    [SerializeField] Dropdown packageFiter;
    [SerializeField] Dropdown styleFiter ;
    [SerializeField] Dropdown carryFiter ;
    [SerializeField] Dropdown typeFiter;

    /// <summary>
    /// Set by every listener and consumed at most once per frame in Update.
    /// </summary>
    private bool isDirty;

    protected override void Start()
    {
        keywordInputField.onEndEdit.AddListener(this.inputFieldEndEditValue);
        packageFiter.onValueChanged.AddListener(packageFilterValueChanged);
        styleFiter.onValueChanged.AddListener(styleFilterValueChanged);
        carryFiter.onValueChanged.AddListener(carryFilterValueChanged );
        typeFiter.onValueChanged.AddListener(typeFilterValueChanged);
        
    }

    private void Update()
    {
        if (isDirty)
        {
            clearDirty();
        }
    }

    protected override void OnEnable()
    {
        keywordInputField.text = "";

        // The parent is looked up here and again in clearDirty; without one, the options are left
        // untouched.
        if (!parent)
        {
            parent = GetComponentInParent<ResourcesPanelCharacter>();
        }
        if (!parent)
        {
            return;
        }
        packageFiter.ClearOptions();
        // The package list alone gets a leading "全部" entry before the parent's names.
        packageFiter.AddOptions(new List<string>() { "全部"});
        packageFiter.AddOptions(parent.GetPackageNames());
        styleFiter.ClearOptions();
        styleFiter.AddOptions(parent.GetStyleNames());

        carryFiter.ClearOptions();
        carryFiter.AddOptions(parent.GetCarryString());

        typeFiter.ClearOptions();
        typeFiter.AddOptions(parent.GetOtherTypies());
    }

    private void clearDirty()
    {
        // Cleared before the parent check, so with no parent the change is dropped rather than
        // retried every frame.
        isDirty = false;
        if (!parent)
        {
            parent = GetComponentInParent<ResourcesPanelCharacter>();
        }
        if (!parent)
        {
            return;
        }

        // Only the keyword text is passed; a dropdown change just resends the current keyword.
        parent.SetFilterString(keywordInputField.text);
    }

    private void typeFilterValueChanged(int arg0)
    {
        setValueDirty();
    }

    private void carryFilterValueChanged(int arg0)
    {
        setValueDirty();
    }

    private void styleFilterValueChanged(int arg0)
    {
        setValueDirty();
    }

    private void packageFilterValueChanged(int arg0)
    {
        setValueDirty();
    }

    private void inputFieldEndEditValue(string arg0)
    {
        setValueDirty();
    }

    private void setValueDirty()
    {
        isDirty = true;
    }
}
