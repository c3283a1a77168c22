/*
 * Combines three toggles into TextMeshPro FontStyles flags and notifies listeners of any change;
 * listeners then read Style themselves.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 粗体, 斜体, 下划线三个开关; 任一开关改变时发出 OnValueChanged, Style 由开关状态组成.
/// </summary>
public class ScreenAreaTextStyleSetting : MonoBehaviour
{
    [SerializeField] private Toggle bold;
    [SerializeField] private Toggle italic;
    [SerializeField] private Toggle underline;

    public UnityEvent OnValueChanged = new UnityEvent();

    public FontStyles Style
    {
        get
        {
            // Flags are combined with OR, so bold and underline on give Bold | Underline. A
            // missing toggle counts as off.
            var style = FontStyles.Normal;
            if (bold != null && bold.isOn) style |= FontStyles.Bold;
            if (italic != null && italic.isOn) style |= FontStyles.Italic;
            if (underline != null && underline.isOn) style |= FontStyles.Underline;
            return style;
        }
    }

    private void Start()
    {
        foreach (var toggle in new[] { bold, italic, underline })
        {
            // The toggle's new value is ignored, since listeners read Style instead.
            if (toggle != null) toggle.onValueChanged.AddListener(_ => OnValueChanged.Invoke());
        }
    }
}
