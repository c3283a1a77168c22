using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 编辑器的 "完成" 按钮. 播放时编辑不能结束, 每帧由编辑器调用 Disable 让它不可点.
/// </summary>
public class EditorFinishedButton : MonoBehaviour
{
    static EditorFinishedButton singleton;

    [SerializeField] Button button;

    private void Awake()
    {
        singleton = this;
        if (!button)
            button = GetComponent<Button>();
    }

    private void OnDestroy()
    {
        if (singleton == this)
            singleton = null;
    }

    public static void Disable()
    {
        if (singleton && singleton.button)
            singleton.button.interactable = false;
    }
}
