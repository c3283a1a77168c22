/*
 * One entry of the text style popup. It displays a font asset built from its preset and the
 * popup's font, and on click reports itself through onClickNotify. Prepare and Recycle only switch
 * the game object's active state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PropertyPop_TextStyleSelectionsClip : MonoBehaviour,IRecyclable
{
    [SerializeField]
    private TextMeshProUGUI txt;
    public ResourceContentFontPreset Reference { get; private set; }
    public Font ReferenceFont { get; private set; }
    internal Action<PropertyPop_TextStyleSelectionsClip> onClickNotify;

    void Start()
    {
        GetComponent<Button>()?.onClick.AddListener(PointerClicked);
    }

    private void PointerClicked()
    {
        onClickNotify?.Invoke(this);
    }

    public void Prepare()
    {
        gameObject.SetActive(true);
    }

    public void Recycle()
    {
        gameObject.SetActive(false);
    }

    internal void setTextPreset(ResourceContentFontPreset preset, Font font)
    {
        this.Reference = preset;
        this.ReferenceFont = font;
        // The object takes the name of the preset's source material.
        name = preset.originMaterial.name;
        // The built asset becomes the text's font, and GetDisplayFontAsset returns it.
        var customPresetFontAsset = preset.CreateFrom(font);
        txt.font = customPresetFontAsset;
    }

    public TMP_FontAsset GetDisplayFontAsset()
    {
        return txt.font;
    }
}
