/*
 * Exposes the required Text component's content as a string property; the component is fetched in
 * Awake, so before that the getter returns null and SetText does nothing.
 */
using TalbevikCor.Unity.Common;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ClickableText : ClickableItem {
    /// <summary>
    /// 文本框
    /// </summary>
    Text txt;
    public string Text {
        get {
            return txt?.text;
        }

        set {
            SetText(value);
        }
    }

    private void Awake() {
        txt = MonoHelper.RawComponent<Text>(gameObject);
    }

    public void SetText(string text) {
        if (txt) {
            txt.text = text;
        }
    }
}
