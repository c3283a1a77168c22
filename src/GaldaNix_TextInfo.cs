/*
 * Wraps a TMP_Text so editors can change it; SetFontFile loads the asset for the chosen font info,
 * assigns it and raises OnValueChanged.
 */
using TMPro;

public class GaldaNix_TextInfo : Property<int>
{
    public override string PropertyType => "textinfo";

    internal TMP_Text txtComponent;

    public GaldaNix_TextInfo(TMP_Text tmp) : base()
    {
        this.txtComponent = tmp;
    }

    internal void SetFontFile(UnityFontInfo info)
    {
        TMP_FontAsset asset = VisionFontCenter.GetTMProFont(info);
        txtComponent.font = asset; OnValueChanged?.Invoke();
    }
}
