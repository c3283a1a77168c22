/*
 * Separator row. Start turns off raycasting on its graphics, its own included, so the line never
 * takes pointer events.
 */
using UnityEngine.UI;

/// <summary>
/// 动态菜单分割
/// </summary>
public class ActivedMenuLineGUI : ActivedMenuChildGUI
{
	protected override void Start() {
		base.Start();
		DisableGraphicRayCast();
	}

    private void DisableGraphicRayCast() {
		var gs = GetComponentsInChildren<Graphic>();
		foreach (var item in gs) {
			item.raycastTarget = false;
		}
    }
}
