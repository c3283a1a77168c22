/*
 * Legacy UI Text variant: Refresh copies the text and truncated font size, then the clip's size
 * and position onto the rect.
 */
using UnityEngine;
using UnityEngine.UI;

public class VisionTextBehaviourUGUI : VisionTextBehaviour
{
    [SerializeField]
    Text txtComponent;


    protected override void Refresh()
    {

        txtComponent.text = TextData.Text;
        txtComponent.fontSize = (int)TextData.FontSize;
        Rect.sizeDelta = referenceClip.data.Size;
        Rect.anchoredPosition = referenceClip.data.Position;
    }
}
