/*
 * Applies a font preset or material style data to a TMP_Text found lazily in the children.
 * SetPreset stores a preset and applies it, and Refresh applies it again. If no preset exists,
 * ApplyAsStyle first captures one from the current material, then replaces the font with one the
 * preset builds from the source file. AsignNew loads material values from style data instead.
 */
using TMPro;
using UnityEngine;
public class VisionTextBehaviourTMProStyleControl : MonoBehaviour
{
    ResourceContentFontPreset preset;

    public TMP_Text m_TxtComponent;

    public TMP_Text txtComponent
    {
        get
        {
            if (!m_TxtComponent)
            {
                m_TxtComponent = GetComponentInChildren<TMP_Text>();
            }
            return m_TxtComponent;
        }
        set
        {
            m_TxtComponent = value;
        }
    }

    internal void SetPreset(ResourceContentFontPreset preset)
    {
        this.preset = preset;

        ApplyAsStyle();
    }

    public void Refresh()
    {
        ApplyAsStyle();
    }

    private void ApplyAsStyle()
    {
        var font = txtComponent.font.sourceFontFile;
        if (font)
        {
            if (preset == null)
            {
                // Captured once from the current material and reused by later calls.
                preset = new ResourceContentFontPreset(txtComponent.fontMaterial);
            }
            txtComponent.font = preset.CreateFrom(font);
        }
        else
        {
            Debug.LogError("font file cannot be null.");
        }
    }

    internal void AsignNew(VisionTextStyleData styledat)
    {
        txtComponent.LoadMaterialPreset(styledat);
        // Marks the material dirty so that the loaded values are redrawn.
        txtComponent.SetMaterialDirty();
    }
}
