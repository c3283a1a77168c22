using UnityEngine;

/// <summary>
/// 界面缩放: 按程序设置的界面比例 (Global.Program.UIScale) 缩放所在的界面; 比例改变时由 Global 通知.
/// </summary>
public class VisionAppUIScaler : MonoBehaviour
{
    private Vector3 m_BaseScale = Vector3.one;

    private void Awake()
    {
        m_BaseScale = transform.localScale;
    }

    private void OnEnable()
    {
        OnScaleChanged();
    }

    public void OnScaleChanged()
    {
        transform.localScale = m_BaseScale * Global.Program.UIScale;
    }
}
