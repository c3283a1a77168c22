/*
 * Shows the current handle anchor's name in this object's Text each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class MouseHandleAnchorText : MonoBehaviour
{
    Text txt;
    private void Start()
    {
        txt = GetComponent<Text>();
    }
    private void Update()
    {
        txt.text = MouseHandleAnchor.Anchor.ToString();
    }
}
