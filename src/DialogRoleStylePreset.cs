/*
 * Settings for a role's dialog bubble: id, colours, offset, angle, position, scale and show/hide
 * script names, defaulting to black text on white at scale 1.
 */
using UnityEngine;

public class DialogRoleStylePreset {
    public string dialogID { get; set; } = "role_dialog_def";
    public Color fontColor { get; set; } = Color.black;
    public string dialogMessage { get; set; }
    public Vector3 offset { get; set; } = Vector3.zero;
    public Color dialogColor { get; set; } = Color.white;
    public float dialogAngle { get; set; }
    public float dialogPos { get; set; }
    /// <summary>
    /// DialogRoleText uses this as the bubble's uniform scale and as the zoom-in target size.
    /// </summary>
    public float dialogLocalScale { get; set; } = 1f;
    public string showDialogScript { get; set; }
    public string hideDialogScript { get; set; }
}
