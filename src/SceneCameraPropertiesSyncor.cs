using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 用于对外界镜头进行属性同步
/// </summary>
public class SceneCameraPropertiesSyncor : MonoBehaviour
{
    Camera myCamera;
    // Start is called before the first frame update
    void Start()
    {
        myCamera = GetComponent<Camera>();
        // 删除不必要的对象
        if (!myCamera)
        {
            // Only this component is destroyed, not the GameObject, when no Camera is attached.
            Destroy(this);
        }
    }
    
    internal void UpdateViewRect(int width, int height)
    {
    }
}
