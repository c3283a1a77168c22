using System;
using UnityEngine;
using UnityEngine.UI;

public class SkinTutorialButton : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        var btn = GetComponent<Button>();
        btn.onClick.AddListener(SendSkipTutorialButtonClickEvent);
    }
    /// <summary>
    /// 跳过引导
    /// </summary>
    private void SendSkipTutorialButtonClickEvent()
    {
        // Forwards the skip to the first active VisionTutorialBehaviour found in the scene.
        var vtb =UnityEngine.Object.FindObjectOfType<VisionTutorialBehaviour>();
        vtb.OnSkipTutorialClick();
    }
}
