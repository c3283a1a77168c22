/*
 * Stores a folder path and shows its display name on the label and as the object name; Prepare and
 * Recycle only toggle the object, so a reused entry keeps its old path until SetFolder runs.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 主页浏览页左侧的一项: 一个磁盘或常用文件夹, 显示名称, 记下路径; 由 VisionHomePage_DiskLister 回收复用.
/// </summary>
public class VisionHomePage_Disk : MonoBehaviour, IRecyclable
{
    [SerializeField]
    private Text title;

    public string FolderPath { get; private set; }

    public void SetFolder(string displayName, string path)
    {
        FolderPath = path;
        if (title) title.text = displayName;
        name = displayName;
    }

    public void Prepare()
    {
        gameObject.SetActive(true);
    }

    public void Recycle()
    {
        gameObject.SetActive(false);
    }
}
