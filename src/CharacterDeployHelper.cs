/*
 * A temporary marker follows the pointer over the scene and reports where something should be
 * placed. Each frame while the pointer is in the view, it moves to whatever the pointer ray hits,
 * or else to a flat plane at height zero, and turns only around the vertical axis. A left or right
 * press whose release comes less than about two pixels away counts as a click. That click calls
 * the first or second callback with the marker's position and a rotation facing back toward the
 * camera, then destroys the marker. CreateDeploy builds the object and stores both callbacks, and
 * Start attaches the visible mesh as a child.
 */
using UnityEngine;

public class CharacterDeployHelper : MonoBehaviour {
    DeployHelperCallback Comfirm,Cancel;

    /// <summary>
    /// Fallback surface used when the physics raycast hits no collider: a horizontal plane through
    /// the world origin.
    /// </summary>
    static internal Plane Ground = new Plane(Vector3.up, Vector3.zero);
    bool down0, down1;
    float timer;
    Vector2 pointerDownposition;

    private void Start() {
        InstantiatePointerMesh();
    }

    private void Update() {
        // Outside the view rect the marker stays where it was last placed.
        if (VAEditor.PointerInViewRect)
            updateRayCastInfo();
        if ( UserInputUtility.GetDown( 0 ) ) {
            Clear( );
            down0 = true;
            makeRecord( );
        }else if ( UserInputUtility.GetDown( 1 ) ) {
            Clear( );
            down1 = true;
            makeRecord( );
        }

        if ( UserInputUtility.GetUp( 0 ) ) {
            // A release only counts when the same button's press was recorded and the pointer
            // hasn't moved past the threshold since.
            if ( !isMoved() && down0 )click(0);
            Clear( );
        }
        if ( UserInputUtility.GetUp( 1 ) ) {
            if ( !isMoved() && down1) click(1);
            Clear( );
        }

    }

    void InstantiatePointerMesh() {
        var mesh = Instantiate(Global.Data.GetNamedPrefab("placeCharacterMesh"), transform);
        mesh.name = "navMesh";
        mesh.transform.localPosition = Vector3.zero;
        mesh.transform.localRotation = Quaternion.identity;
    }

    void click(int key) {
        Vector3 v3 = transform.position;
        // Builds a rotation facing along a direction vector.
        Quaternion q = Quaternion.LookRotation(-transform.forward);
        switch(key) {
            case 0:
                Comfirm(v3, q);
                break;
            case 1:
                Cancel(v3, q);
                break;
        }
        // Destroying the object after either callback means each helper reports at most one click.
        Destroy(gameObject);
    }

    void Clear( ) {
        down0 = false;
        down1 = false;
        timer = 0;
        pointerDownposition = Vector2.zero;
    }

    void makeRecord( ) {
        timer = Time.time + 0.5f;
        pointerDownposition = UserInputUtility.MousePositionv2;
    }

    /// <summary>
    /// Squared distance above 4 means more than 2 pixels, e.g. a move of (2,1) gives 5 and counts
    /// as moved, while (1,1) gives 2 and doesn't.
    /// </summary>
    bool isMoved( ) => ( UserInputUtility.MousePositionv2 - pointerDownposition ).sqrMagnitude > 4;

    void updateRayCastInfo() {
        var ray = UserInputUtility.mainCameraToScreenPointRay;
        if (Physics.Raycast(ray, out var raycastHit)) {
            transform.position = raycastHit.point;
        } else {
            if (Ground.Raycast(ray, out var distance)) { transform.position = ray.GetPoint(distance); }
        }
        // Pointing forward along the ray and then keeping only the Y angle stands the marker
        // upright, e.g. a ray pitched down 30° at yaw 90° ends as (0, 90, 0).
        transform.forward = ray.direction;
        var euler = Vector3.up * transform.localEulerAngles.y;
        transform.localEulerAngles = euler;
    }

	/// <summary>
	/// Both callbacks are invoked later without a null check, so each must be supplied.
	/// </summary>
	public static void CreateDeploy(DeployHelperCallback leftClick,DeployHelperCallback rightClick) {
        var temp = new GameObject("__char_dep_helper_[auto]");
        var helper = temp.AddComponent<CharacterDeployHelper>();
        helper.Comfirm = leftClick;
        helper.Cancel = rightClick;
    }
}
