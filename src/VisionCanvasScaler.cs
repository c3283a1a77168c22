using UnityEngine;

/// <summary>
/// 把画布层 (按输出分辨率 ProgramWidth 排版) 缩放到场景视口里. 编辑器界面上的尺寸乘以 StaticScale
/// 得到画布上的尺寸; 选中框等编辑用的图形挂在 targetTransform 下, 与画布内容一同缩放.
/// </summary>
public class VisionCanvasScaler : MonoBehaviour
{
    static VisionCanvasScaler singleton;

    [SerializeField] RectTransform target;

    /// <summary>
    /// 画布像素 / 编辑器界面像素. 视口还没有大小时为 1.
    /// </summary>
    public static float StaticScale
    {
        get
        {
            float viewWidth = SceneMainRectToCamera.RectSize.x / Global.Program.UIScale;
            return viewWidth > 0 ? Global.Program.ProgramWidth / viewWidth : 1f;
        }
    }

    public static Transform targetTransform
    {
        get
        {
            if (!singleton)
                return null;
            return singleton.target ? singleton.target : singleton.transform;
        }
    }

    private void Awake()
    {
        singleton = this;
    }

    private void OnDestroy()
    {
        if (singleton == this)
            singleton = null;
    }
}
