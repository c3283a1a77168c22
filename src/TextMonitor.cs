/*
 * Copies the text of a source Text into the display Text every frame, so the display mirrors the
 * source.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextMonitor : MonoBehaviour
{
    [SerializeField] Text sizeText;
    [SerializeField] Text displayText;
    void Reset()
    {
        // Reset runs when the component is added or reset in the editor; it takes the parent's
        // Text as the source and this object's Text as the display.
        sizeText = transform.parent.GetComponent<Text>();
        displayText = GetComponent<Text>();
    }
    void Update()
    {
        if (sizeText && displayText)
        {
            displayText.text = sizeText.text;
        }
    }
}
