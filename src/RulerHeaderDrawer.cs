using UnityEngine;

/// <summary>
/// 时间轴的标尺头: 滚轮 (按住 Ctrl) 横向滚动时间轴, 2D 编辑打开时藏起时间滚动条.
/// </summary>
public class RulerHeaderDrawer : MonoBehaviour
{
    static RulerHeaderDrawer singleton;

    [SerializeField] TimelineGUIOffset offset;
    [SerializeField] GameObject timeScroll;

    private void Awake()
    {
        singleton = this;
    }

    private void OnDestroy()
    {
        if (singleton == this)
            singleton = null;
    }

    /// <summary>
    /// 时间轴横向滚动 delta 像素; 正数往前 (时间小的一侧), 越界由 TimelineGUIOffset 限住.
    /// </summary>
    public static void ApplyScrollDelta(float delta)
    {
        var target = singleton ? singleton.offset : null;
        if (!target)
            target = FindObjectOfType<TimelineGUIOffset>();
        if (target)
            target.Offset += delta;
    }

    public static void SetTimeScrollVisible(bool visible)
    {
        if (singleton && singleton.timeScroll)
            singleton.timeScroll.SetActive(visible);
    }
}
