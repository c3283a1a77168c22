/*
 * One type toggle: it shows a label and keeps its filter string. When switched on, it passes that
 * string to the callback; switching off raises nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 3D动画分类过滤器的条目
/// </summary>
public class AnimationScrpits3DTypeLi : DataStructClip
{
    [SerializeField]
    Text text;
    public string filter;

    Action<string> stringCallback;
    [SerializeField]
    Toggle toggle;
    public Toggle Toggle { get => toggle; }

    void Start()
    {
        // The listener is added in Start, so toggle changes before Start do not reach the
        // callback.
        toggle.onValueChanged.AddListener(toggleValueChanged);
    }

    private void toggleValueChanged(bool arg0)
    {
        if(arg0)
        {
            stringCallback?.Invoke(filter);
        }
    }

    internal void SetDisplayName(string display)
    {
        text.text = display;
        // Moving the entry to the end on each label set keeps entries in the order they were
        // drawn.
        transform.SetAsLastSibling();
    }

    internal void SetFilter(string type)
    {
        filter = type;
    }

    internal void SetCallback(Action<string> callback)
    {
        stringCallback=callback;
    }
}
