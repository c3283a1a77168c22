/*
 * Colour style backed by serialized UI graphics. The background colour is written to both the
 * background and the trail image so they match, and text colour goes to the TMP text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DialogStyleTMPro : DialogStyle {
    [SerializeField]
    Graphic background;
    [SerializeField]
    Graphic trailImage;
    [SerializeField]
    TMP_Text txtComponent;

    internal override void SetBackgroundColor(Color obj) {
        background.color = obj;
        trailImage.color = obj;
    }

    internal override Color GetBackgroundColor() {
        return background.color;
    }

    internal override void SetTextColor(Color obj) {
        txtComponent.color = obj;
    }

    internal override Color GetTextColor()
    {
        return txtComponent.color;
    }
}
