/*
 * Tutorial GUI variant with inspector references to a text field and a button.
 */
using UnityEngine;
using UnityEngine.UI;

public class VisionTutorialGUI_ButtonText : VisionTutorialGUI
{
    [SerializeField]
    private Text textfield;
    [SerializeField]
    private Button button;
}
