/*
 * Provides a two-button message box through a static Show that uses the instance stored by
 * SetSingleInstance. Both buttons hide the box first and then pass the choice to the stored
 * callback: true for confirm, false for cancel.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MessageBox_YesNo : MessageBox
{
    static MessageBox_YesNo singleInstance;
    [SerializeField]
    Button cancel;
    Action<bool> callback;
    protected override void Start()
    {
        base.Start();
        cancel.onClick.AddListener(cancelButtonClicked);
    }

    protected virtual void cancelButtonClicked()
    {
        Hide();
        callback?.Invoke(false);
    }

    protected override void comfirmbuttonClick()
    {
        Hide();
        callback?.Invoke(true);
    }

    protected override void SetSingleInstance()
    {
        singleInstance = this;
    }

    public static void Show(string text, string title = "", Action<bool> comfirmCallback = null)
    {
        singleInstance.SetTitle(title);
        singleInstance.SetText(text);
        // The callback replaces any earlier one, so only the latest caller gets the answer.
        singleInstance.callback = comfirmCallback;
        singleInstance.Show();
    }
}
