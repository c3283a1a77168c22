using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 预设灯光行: 每个预设 (一份 LightingData 的 json, 名字是预设名) 一个按钮, 点击把它写入属性.
/// 与当前灯光相同的预设的按钮不可点.
/// </summary>
public class GaldaNixDrawer_LightPreset : TalbevikCor.PropertyDrawer<GaldaNix_LightPreset>
{
    /// <summary>
    /// 预设按钮的样板, 每个预设复制一个.
    /// </summary>
    [SerializeField] private Button presetButton;
    [SerializeField] private TextAsset[] presets = new TextAsset[0];

    private Button[] buttons;

    private void Choose(TextAsset preset)
    {
        // The preset text is parsed again on every click.
        reference.Value = preset.text.ToObject<LightingData>();
        reference.OnValueChanged?.Invoke();
        Refresh();
    }

    public override void Refresh()
    {
        // Presets are compared after a JSON round trip, so the preset file's formatting does not
        // matter. Only equal serialized data disables a button.
        string current = reference.Value.ToJson();
        for (int i = 0; i < presets.Length; i++)
        {
            // buttons must hold one entry per preset, so Refresh has to follow SetProperty.
            buttons[i].interactable = presets[i].text.ToObject<LightingData>().ToJson() != current;
        }
    }

    public override void SetProperty(GaldaNix_LightPreset property)
    {
        reference = property;
        FieldText.text = reference.FieldName;
        // The template stays hidden and only its copies are shown.
        presetButton.gameObject.SetActive(false);
        buttons = new Button[presets.Length];
        for (int i = 0; i < presets.Length; i++)
        {
            // Copied into a local so each listener captures its own preset, not the shared loop
            // index.
            TextAsset preset = presets[i];
            buttons[i] = Instantiate(presetButton, presetButton.transform.parent);
            buttons[i].name = preset.name;
            buttons[i].gameObject.SetActive(true);
            buttons[i].GetComponentInChildren<Text>().text = preset.name;
            buttons[i].onClick.AddListener(() => Choose(preset));
        }
        Refresh();
    }
}
