/*
 * Writes a 0..1 progress value as a percentage with one decimal into the required Text component.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class SliderProgressTextBehaviour : MonoBehaviour
{
    Text m_Text;
    public void SetProgress(float value)
    {
        checkTextCompont();
        if (m_Text)
        {
            // For example 0.456 gives "45.6%"; values above 1 are not capped, so 1.2 gives
            // "120.0%".
            m_Text.text = (value * 100).ToString("0.0") + "%";
        }
    }

    void checkTextCompont()
    {
        if (!m_Text)
        {
            m_Text = GetComponent<UnityEngine.UI.Text>();
        }
    }
}
