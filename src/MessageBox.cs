/*
 * Shows a modal text dialog through the enclosing UnityWindowManage, which does the actual showing
 * and hiding. Start registers the box with that manager and makes it the shared instance. The
 * static Show then sets its title, text and callback before displaying it. Clicking confirm hides
 * the box and then runs the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MessageBox : RectMonoBehaviour
{
    private UnityWindowManage parent;
    /// <summary>
    /// Null until some MessageBox's Start runs; each later Start overwrites it, so the static Show
    /// targets the most recently started box.
    /// </summary>
    private static MessageBox messageBoxInstance;
    [SerializeField]
    private Text label;
    [SerializeField]
    private Text titlelabel;
    [SerializeField]
    private Button comfirm;
    private Action callback;

    protected override void Start()
    {
        parent = GetComponentInParent<UnityWindowManage>();
        parent.AddMessageBox(this);
        comfirm.onClick.AddListener(comfirmbuttonClick);
        SetSingleInstance();
    }

    public void Show()
    {
        parent.Show(this);
    }

    public void Hide()
    {
        parent.Hide(this);
    }

    protected virtual void SetSingleInstance()
    {
        messageBoxInstance = this;
    }

    internal void SetVisible(bool v)
    {
        gameObject.SetActive(v);
    }

    protected virtual void comfirmbuttonClick()
    {
        // Hiding before invoking lets a callback that calls Show again leave the box visible.
        Hide();
        callback?.Invoke();
    }

    protected void SetText(string text)
    {
        label.text = text;
    }
    protected void SetTitle(string title)
    {
        titlelabel.text = title;
    }

    public static void Show(string text, string title = "通知", Action callback = null)
    {
        messageBoxInstance.titlelabel.text = title;
        messageBoxInstance.SetText(text);
        messageBoxInstance.callback = callback;
        messageBoxInstance.Show();
    }
}
