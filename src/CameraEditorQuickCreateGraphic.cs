/// <summary>
/// 相机编辑面板时间轴上跟随鼠标的快速创建标记，鼠标悬停在时间轴上时显示。
/// </summary>
public class CameraEditorQuickCreateGraphic : RectMonoBehaviour
{
    /// <summary>
    /// Shows or hides the marker by toggling its whole GameObject.
    /// </summary>
    public void SetActive(bool value)
    {
        gameObject.SetActive(value);
    }
}
