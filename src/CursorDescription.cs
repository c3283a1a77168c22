/*
 * Draw sets the single active driver and lazily creates a persistent drawer whose OnGUI lays out
 * that driver's content near the mouse.
 */
using UnityEngine;

/// <summary>
/// 在鼠标下方显示一块说明：同一时间只有一个说明来源，Draw(null) 关闭显示。
/// </summary>
public static class CursorDescription
{
    /// <summary>
    /// 说明框左上角相对鼠标的偏移（GUI 坐标，y 向下）。
    /// </summary>
    static readonly Vector2 offset = new Vector2(16, 20);

    static ICursorDescriptionDriver Active;

    static Drawer drawer;

    public static void Draw(ICursorDescriptionDriver driver)
    {
        Active = driver;
        if (driver != null && !drawer)
        {
            var go = new GameObject("[CursorDescription]");
            // Kept across scene loads so a single drawer serves every scene.
            Object.DontDestroyOnLoad(go);
            drawer = go.AddComponent<Drawer>();
        }
    }

    /// <summary>
    /// 说明框在屏幕上的位置（GUI 坐标）。
    /// </summary>
    static Rect GetArea(Vector2 mousePosition)
    {
        var size = Active == null ? Vector2Int.zero : Active.Size;
        // Input has y up and GUI has y down, so y is flipped: mouse (100, 700) on a 1080-high
        // screen puts the box at (116, 400).
        return new Rect(mousePosition.x + offset.x, Screen.height - mousePosition.y + offset.y, size.x, size.y);
    }

    class Drawer : MonoBehaviour
    {
        void OnGUI()
        {
            if (Active == null)
            {
                return;
            }
            GUILayout.BeginArea(GetArea(Input.mousePosition));
            Active.onGUI();
            GUILayout.EndArea();
        }
    }
}
