/*
 * Deselects the active timeline camera module on a click that lands outside both the view rect and
 * the camera-group editor panel.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class CamerasGroupEditorFlagButtons : RectMonoBehaviour
{
    public Button apply;
    public Button changeToFlash;
    public Button changeToRoman;

    private int activeFrame;
    // Update is called once per frame
    void Update()
    {
        if(UserInputUtility.Click)
        {
            // Clicks within two frames of enabling are ignored: if enabled at frame 100, a click
            // at frame 102 is skipped and one at frame 103 deselects.
            if(Time.frameCount-activeFrame>2&&!VAEditor.PointerInViewRect&&!CamerasGroupEditor.UIRoot.PointerStay)
            {
                Timeline_Camera.DeselectModule();
            }
           
        }
    }

    protected override void OnEnable()
    {
        activeFrame = Time.frameCount;
    }
}
