/*
 * Shows or hides help by setting an Animator bool. The bool follows hover changes reported by a
 * UserHoveredObject on this object, and, while the mouse is not over it, the result of
 * UserInputUtility.GetKey for LeftAlt and H.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// 编辑器脚本 - 显示隐藏
/// </summary>
public class EditorHelpButton : MonoBehaviour {

    // get from object urself
    private UserHoveredObject component = null;

    [SerializeField]
    private Animator anim = null;

    [SerializeField]
    private string animParam = string.Empty;

    private bool shown = false;

    private void Start () {
        component = GetComponent<UserHoveredObject> ();
        if ( component ) {
            component.OnStatesChanged.AddListener ( arg0 => {
                hoveredStateChanged ( arg0 );
            } );
        }
    }

    private void Update () {
        // The loop exists only so that break can skip the key check while hovered.
        do {
            if ( component.MouseOn ) {
                break;
            }
            var state =  UserInputUtility.GetKey ( this , KeyCode.LeftAlt , KeyCode.H );
            if ( state != shown ) {
                hoveredStateChanged ( state );
            }
        } while ( false );
    }

    private void hoveredStateChanged ( bool arg0 ) {
        shown = arg0;
        // The parameter receives the inverse, so shown true sets it false.
        anim.SetBool ( animParam , !arg0 );
    }
}
