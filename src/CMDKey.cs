/*
 * Shortcut made of a trigger key plus keys held with it. ToString joins them with '+': held
 * LeftControl with trigger S gives LeftControl+S, and with nothing held it gives just S.
 */
using UnityEngine;

public class CMDKey {
	private KeyCode[] longPress;
	private KeyCode triger;
	private CMDKey(KeyCode code, params KeyCode[] cmds) {
		longPress = cmds;
		triger = code;
	}

	public override string ToString() {
        if(longPress == null||longPress.Length==0) {
            return triger.ToString();
        }
		string result = "";
		foreach (var item in longPress) {
			result += $"{item}+";
		}
		return result + triger;
	}

	internal static CMDKey Create(KeyCode code, params KeyCode[] cmds) {
		return new CMDKey(code, cmds);
	}
}
