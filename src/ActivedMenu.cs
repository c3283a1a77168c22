/*
 * Menu entry whose click, or a hover while no popup is open, builds a child popup from childMenus
 * beside its row; SetGUI must attach the row first.
 */
using UnityEngine;

public class ActivedMenu : ActivedMenuData
{
	public ActivedMenuChildGUI guiItem;
	private ActivedMenuGUI root;
	public ActivedMenuData[][] childMenus;

	public ActivedMenu() {
		onClick = createChildMenu;
		onHover = onHoverStateChanged;
	}

	private void onHoverStateChanged(bool value) {
		if (value) {
			// Unity's null check also holds once the popup is destroyed, so a later hover rebuilds
			// it.
			if (root == null) {
				createChildMenu();
			}
		}
	}

	private void hideChildMenu() {
		root.Deactive();
		root = null;
	}

	private void createChildMenu() {
		root = ActivedMenuGUI.Create(childMenus);
		var rootPosition = (Vector3)root.Rect.rect.size;
		var newPosition = guiItem.transform.position;
		var pi = rootPosition;
        // A 120×80 popup for a row at (400, 300) lands at (517, 285).
        newPosition.x += pi.x;
        newPosition.x -= 3;//补正
		newPosition.y -=  pi.y / 2;
        newPosition.y += 25;//补正
        root.transform.position = newPosition;
		root.setParent(guiItem);
		guiItem.ActiveChild(root);
	}

    internal void SetGUI(ActivedMenuItemGUI activedMenuItemGUI) {
        guiItem = activedMenuItemGUI;
    }
}
