/*
 * UI element that exposes its height as an integer and can show or hide its GameObject.
 */
using UnityEngine;
using UnityEngine.UI;


public class GaldaNixDrawer_MAT_MODULE_FIELD : RectMonoBehaviour
{
    /// <summary>
    /// The int cast truncates, so a height of 24.9 reports 24.
    /// </summary>
    public virtual int Height { get { return (int)Rect.rect.size.y; } }

    internal void Disable()
    {
        this.gameObject.SetActive(false);
    }

    internal void Enable()
    {
        this.gameObject.SetActive(true);
    }
}
