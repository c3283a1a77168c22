/*
 * Adds a toggle to the yes/no box and reports its state along with the answer. It keeps its own
 * static instance and callback, separate from the base class's. The overridden handlers pass
 * (choice, toggle.isOn), and the base Start's cancel listener reaches the override because the
 * handler is virtual.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MessageBox_YesNoToggle : MessageBox_YesNo
{
    static MessageBox_YesNoToggle singleInstance;
    [SerializeField]
    Toggle toggle;
    [SerializeField]
    Text toggleLabel;
    Action<bool, bool> callback;
    protected override void Start()
    {
        base.Start();
    }

    protected override void cancelButtonClicked()
    {
        Hide();
        callback?.Invoke(false, toggle.isOn);
    }

    protected override void comfirmbuttonClick()
    {
        Hide();
        callback?.Invoke(true, toggle.isOn);
    }

    protected override void SetSingleInstance()
    {
        singleInstance = this;
    }

    public static void Show(string text, string toggleText,bool defaultVal = false, string title = "", Action<bool, bool> comfirmCallback = null)
    {
        if (!singleInstance)
        {
            // Show does nothing when no instance has been stored yet.
            return;
        }
        // The toggle is reset on every Show, so its state from an earlier showing does not carry
        // over.
        singleInstance.toggle.isOn = defaultVal;
        singleInstance.toggleLabel.text = toggleText;
        singleInstance.SetTitle(title);
        singleInstance.SetText(text);
        singleInstance.callback = comfirmCallback;
        singleInstance.Show();
    }
}
