using UnityEngine;

/// <summary>
/// 主页项目页里新建项目的一栏; Parent 是它所在的项目页.
/// </summary>
public class HomePage_CreateProjectPanel : MonoBehaviour
{
    public VisionHomePage_Project Parent { get; set; }
}
