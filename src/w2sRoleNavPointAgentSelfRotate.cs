/*
 * Rotate handle beside a navigation point. It colours its own material from a pointer ray test
 * against body, and tells the agent whether a held pointer is over it.
 */
using UnityEngine;

public class w2sRoleNavPointAgentSelfRotate : MonoBehaviour {

    [SerializeField]
    private Collider body;

    private Material mat;

    [SerializeField]
    private Color actived;

    [SerializeField]
    private Color notActived;

    private bool pressedRes;

    private void Start() {
        var mesh = body.GetComponent<MeshRenderer>();
        mat = mesh.material;
    }

    private void Update() {
        if (UserInputUtility.GetDown(0)) {
            pressedRes = RayTestResult();
        }
        // While the button is held, the colour follows whether the press started on the handle, so
        // it stays active when the pointer slides off during a drag. Otherwise it follows hover.
        if (UserInputUtility.Get(0)) {
            if (pressedRes) {
                SetColorActive();
            } else {
                SetColorDeActive();
            }
        } else {
            if (RayTestResult()) {
                SetColorActive();
            } else {
                SetColorDeActive();
            }
        }
    }

    public void SetColorActive() {
        mat.color = actived;
    }

    public void SetColorDeActive() {
        mat.color = notActived;
    }

    public bool IsPointerHovered() {
        if (!body) {
            return false;
        }
        return Input.GetMouseButton(0) && RayTestResult();
    }

    /// <summary>
    /// Shared by all handles and rebuilt from the camera pointer ray before each test.
    /// </summary>
    internal static Ray specialRay = new Ray(Vector3.zero, Vector3.up);

    private bool RayTestResult() {
        UpdateRayInfo();
        if (body.Raycast(specialRay, out var hitinfo, 65535f)) {
            return true;
        }
        return false;
    }

    private void UpdateRayInfo() {
        specialRay = UserInputUtility.mainCameraToScreenPointRay;
    }

}
