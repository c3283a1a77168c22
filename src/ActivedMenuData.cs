/*
 * Plain description of one menu row: label, icon, shortcut, and click and hover callbacks.
 */
using UnityEngine;

public class ActivedMenuData {
    public string Name;
    public Sprite icon;
    public System.Action onClick {
		get;set;
	}
    public System.Action<bool> onHover {
		get;set;
	}
    public CMDKey key;
}
