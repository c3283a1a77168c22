using UnityEngine;

/// <summary>
/// 标尺头上的时间指针; 鼠标在标尺上显示快速建镜头的标记时, 它被隐藏.
/// </summary>
public class RulerHeaderPointer : MonoBehaviour
{
}
