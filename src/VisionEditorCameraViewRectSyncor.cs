/*
 * Every frame, sizes this rect to the target's sizeDelta multiplied by Global.Program.UIScale.
 */
using UnityEngine;
using Vision.MovieDirector;

public class VisionEditorCameraViewRectSyncor : RectMonoBehaviour
{
    // 这个将自身的大小内容设置为目标大小
    [SerializeField]
    RectTransform targetRect;


    private void Update()
    {
        Rect.sizeDelta = targetRect.sizeDelta * Global.Program.UIScale;
    }

}
