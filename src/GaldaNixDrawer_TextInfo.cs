/*
 * Binds a TMP_Text's font, size, colour, alignment and style to child editor widgets. SetProperty
 * copies the text's current values into the widgets, and each widget's change event writes the new
 * value back to reference.txtComponent. Font choice goes through the shared font selector, whose
 * callback updates the label and has the property swap the font asset. Colour picking goes through
 * the shared colour picker: starting a pick opens it on the text's colour, and each picking update
 * copies the picker's colour into the colour field. Listeners are attached once in Start, not in
 * SetProperty.
 */
using TalbevikCor;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Inspector panel that edits a TMP_Text through its GaldaNix_TextInfo. Edits from the child
/// fields are dropped until shortly after SetProperty has filled them.
/// </summary>
public class GaldaNixDrawer_TextInfo : PropertyDrawer<GaldaNix_TextInfo>
{
    [SerializeField]
    private Button openFontSelection;
    [SerializeField]
    private Text fontNameFieldText;
    /// <summary>
    /// Its Value is loaded from TMP_Text.fontSize, and its change event writes the size back
    /// through fontSizeChanged.
    /// </summary>
    [SerializeField]
    private GaldaNixDrawer_NumberField fontSize;
    [SerializeField]
    private GaldaNixDrawer_ColorProvider FontColor;
    [SerializeField]
    private GaldaNixDrawer_fontGeoDetail FontGeo;
    void Start()
    {
        // Listeners are attached only here, so calling SetProperty again reuses the same wiring
        // and adds no duplicates.
        RegisterEvent();
    }

    private void fontSelectionClicked()
    {
        // The selector takes a callback instead of returning a value; OnSetSelectFontInfo runs
        // once a font is chosen.
        VAeditorFontSelector.instance.SetOn(OnSetSelectFontInfo);
    }

    /// <summary>
    /// The label shows the chosen font's display name, and the property then loads and assigns the
    /// matching font asset and raises its own OnValueChanged. Unlike the other handlers, this one
    /// does not check canUpdateValueNow.
    /// </summary>
    private void OnSetSelectFontInfo(UnityFontInfo info)
    {
        fontNameFieldText.text = info.DisplayName;
        reference.SetFontFile(info);
    }

    private void RegisterEvent()
    {
        openFontSelection.onClick.AddListener(fontSelectionClicked);
        fontSize.OnValueChanged.AddListener(fontSizeChanged);
        FontColor.OnValueChanged.AddListener(fontColorValueChanged);
        FontGeo.OnFontStyleChanged.AddListener(fontStyleChanged);
        FontGeo.OnTextAlignChanged.AddListener(fontAlignmentChanged);
        FontColor.OnStartPickColorColor.AddListener(EnableColorPicker);
        FontColor.OnPickingColor.AddListener(UpdateFieldColorByColorPicker);
        // The colour widget gets this delegate so it can ask whether the shared picker is
        // currently active in the hierarchy.
        FontColor.UpdatePickingState = this.GetColorPickerAlive;
    }

    private void fontAlignmentChanged(int arg0)
    {
        if (!canUpdateValueNow()) { return; }
        // The int comes from GaldaNixDrawer_fontGeoDetail.Align, which holds a
        // TextAlignmentOptions value cast to int, so the cast back keeps the same option.
        reference.txtComponent.alignment = (TextAlignmentOptions)arg0;
    }

    private void fontStyleChanged(FontStyles arg0)
    {
        if (!canUpdateValueNow()) { return; }
        reference.txtComponent.fontStyle = arg0;
    }

    private bool GetColorPickerAlive()
    {
        return Evravel.ColorPicker.Picker.gameObject.activeInHierarchy;
    }

    private void UpdateFieldColorByColorPicker()
    {
        // The picker's current colour, alpha included, so the field follows the picker live.
        Color color = Evravel.ColorPicker.Picker.GetColor(true);
        FontColor.SetColor(color);
    }

    private void EnableColorPicker()
    {
        // The picker opens on the text component's current colour, not on a colour held by the
        // field.
        Evravel.ColorPicker.Picker.SetOn(reference.txtComponent.color);
    }

    private void fontColorValueChanged(Color arg0)
    {
        if (!canUpdateValueNow()) { return; }
        reference.txtComponent.color = arg0;
    }

    private void fontSizeChanged(float arg0)
    {
        if (!canUpdateValueNow()) { return; }
        reference.txtComponent.fontSize = arg0;
    }
    /// <summary>
    /// False until the delayed callback in SetProperty runs; every write-back handler checks it
    /// through canUpdateValueNow.
    /// </summary>
    private bool init_finished = false;
    /// <summary>
    /// Returns false and logs a warning while the widgets are still being filled, and the caller
    /// then skips writing to the text component.
    /// </summary>
    private bool canUpdateValueNow()
    {
        if (!init_finished)
        {
            TalbevikDebug.LogWarning("JUST NOT SET FINISHED");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Order matters: reference is set first, then each widget is loaded from the TMP_Text.
    /// FontGeo.SetStyle and SetAlign raise OnFontStyleChanged and OnTextAlignChanged when the value
    /// differs, and SetAlign can also flip a toggle whose listener calls SetAlign again. While
    /// init_finished is false, those events reach this drawer's handlers and are dropped, so
    /// loading the widgets does not write back into the text.
    /// </summary>
    public override void SetProperty(GaldaNix_TextInfo property)
    {
        reference = property;
        TMP_Text text = reference.txtComponent;
        // font may be null, and the label text is then set to null.
        fontNameFieldText.text = text.font?.name;
        fontSize.Value = text.fontSize;
        FontColor.SetColor(text.color);
        FontGeo.SetAlign(text.alignment);
        FontGeo.SetStyle(text.fontStyle);
        FontGeo.SetSpacing(text.lineSpacing, text.characterSpacing);
        // The flag is set 0.1 seconds later through the helper, so change events raised during the
        // fill, or in the frames right after it, are ignored.
        TalbevikCor.Unity.CoroutineHelper.DoInLater(() => {
            init_finished = true;
            }, 0.1f);
        TalbevikDebug.LogWarning("FINISHED SET");
    }
}
