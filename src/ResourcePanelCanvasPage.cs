/*
 * A page is shown or hidden by switching its own GameObject active or inactive.
 */
using UnityEngine;

/// <summary>
/// 资源画布里与一个标签对应的页面; 同时只有一页可见.
/// </summary>
public class ResourcePanelCanvasPage : MonoBehaviour
{
    public void MarkVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }
}
