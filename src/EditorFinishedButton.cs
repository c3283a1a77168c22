/*
 * Keeps the finish button disabled only for frames in which Disable was called. Disable sets the
 * flag and turns the button off at once, and LateUpdate applies the flag and then clears it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 编辑器的 "完成" 按钮. 播放时编辑不能结束, 每帧由编辑器调用 Disable 让它不可点;
/// 某一帧没有调用 Disable 时, 按钮在这一帧的 LateUpdate 里恢复可点.
/// </summary>
public class EditorFinishedButton : MonoBehaviour
{
    /// <summary>
    /// The last instance to run Awake wins; OnDestroy clears the field only if it still points to
    /// this instance.
    /// </summary>
    static EditorFinishedButton singleton;

    [SerializeField] Button button;

    bool disabledThisFrame;

    private void Awake()
    {
        singleton = this;
        if (!button)
            button = GetComponent<Button>();
    }

    private void LateUpdate()
    {
        if (button)
            button.interactable = !disabledThisFrame;
        // If Disable runs after this LateUpdate in the same frame, the flag survives to the next
        // frame's LateUpdate.
        disabledThisFrame = false;
    }

    private void OnDestroy()
    {
        if (singleton == this)
            singleton = null;
    }

    public static void Disable()
    {
        if (singleton && singleton.button)
        {
            singleton.disabledThisFrame = true;
            singleton.button.interactable = false;
        }
    }
}
