/*
 * Links a UI Toggle to the post-processing switch: each value change goes to
 * SetOutputPostProcessingSetting, and Start registers the component as AeSwitch so the editor can
 * uncheck it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PostProcessingEditorBuiltInToggle : MonoBehaviour
{
    private Toggle aeToggle;

    private void Start()
    {
        Toggle toggle = GetComponent<Toggle>();
        toggle.onValueChanged.AddListener(toggleValueChanged);
        aeToggle = toggle;
        PostProcessingEditor.AeSwitch = this;
    }

    private void toggleValueChanged(bool arg0)
    {
        PostProcessingEditor.SetOutputPostProcessingSetting(arg0);
    }

    internal void SetDisable()
    {
        // Changing isOn raises onValueChanged, which sends false back to the setting.
        aeToggle.isOn = false;
    }
}
