/*
 * Editor handle for one RoleNaviPathKey on a role path. It mirrors the key's position and
 * rotation, and while it is selected it copies its own transform back into the key on each frame
 * the left button is held. Update does that write-back, re-applies materials when they are marked
 * dirty, then drives dragging. A drag moves the point onto static geometry or the ground, or turns
 * it toward the pointer when the press began on its rotate handle. It also supplies the screen
 * position and index name used by the overlay label, and passes editor selection on to MarkAsEdit.
 */
using Battlehub.RTCommon;
using UnityEngine;
using UnityEngine.Events;
using Vision.MovieDirector;
using Vision.MovieDirector.Role.AI;
using PathEditorStatic = Editor3D_RolePath;

/// <summary>
/// agent instance
/// </summary>
public class w2sRoleNavPointAgent : ExposeToEditor, Iw2sWorldObject, IEditable {

    private static w2sRoleNavPointAgent lastActiveAgent;

    /// <summary>
    /// True while the most recently selected agent is dragging, or while its rotate handle reports
    /// a held pointer over it.
    /// </summary>
    internal static bool isDragingHandling {
        get {
            return lastActiveAgent && (lastActiveAgent.isDraging || (lastActiveAgent.handle && lastActiveAgent.handle.IsPointerHovered()));
        }
    }

    public RoleNaviPathKey Reference { get; private set; }
    public RoleNavDrawer Parent { get; internal set; }

    /// <summary>
    /// indicate an agent item is hited
    /// </summary>
    public static w2sRoleNavPointAgent PointerHited { get; internal set; }

    /// <summary>
    /// indicate any item is hited
    /// </summary>
    public static bool AnyItemHited => PointerHited != null;

    public string type => "w2sRoleNavPointAgent";

    public bool isDirty => true;

    private bool isSelected => gameObject == VAEditor.RuntimeEditor_BT.Selection.activeObject;

    private bool isPointerStay => PointerHited == this;

    private void Awake() {
        renderers = GetComponentsInChildren<MeshRenderer>();
        // MyCollider exposes the BoxCollider to the raycast system. The Selected event is created
        // if it is missing, so that editor selection reaches MarkAsEdit.
        gameObject.AddComponent<MyCollider>().collider = GetComponent<BoxCollider>();

        if (Selected == null) {
            Selected = new ExposeToEditorUnityEvent();
        }

        Selected.AddListener(agentWasSelected);
    }

    public string GetIndexStringOfAgent() {
        return name;
    }

    public int GetIndexOfAgent() {
        // Names hold a 1-based index written by SetIndex, so "3" yields 2; a name that is not a
        // number makes int.Parse throw.
        var index = int.Parse(name);
        return index - 1;
    }

    public Vector2 GetScreenRelativePosition() {
        // Samples a point 1.15 units above the pivot. A z above 0 means the point is in front of
        // the camera, and that result is stored in visible as a side effect; z is dropped when the
        // result becomes a Vector2.
        var pos = transform.position + (Vector3.up * 1.15f);
        Vector3 screenSpace = Camera.main.WorldToScreenPoint(pos);
        visible = screenSpace.z > 0;

        return screenSpace;
    }

    private void Start() {
        BoundsType = BoundsType.None;
        base.Init();
    }

    private Renderer[] renderers;

    private void Update() {
        // The write-back runs before TestDragMove, so a position changed by dragging reaches the
        // key on the next frame.
        if (isSelected) {
            tryUpdateReferenceKey();
        }
        if (isMaterialDirty) {
            UpdateMaterials();
        }
        TestDragMove();
    }

    private void UpdateMaterials() {
        // Selected wins over hovered, and the hovered branch leaves the handle's visibility as it
        // was. The dirty flag is cleared, so materials change again only after SetMatDirty.
        if (isSelected) {
            lastActiveAgent = this;
            handle?.gameObject.SetActive(true);
            SetMaterial(PathEditorStatic.prefabMatActived);
        } else {
            if (isPointerStay) {
                SetMaterial(PathEditorStatic.prefabMatHovered);
            } else {
                handle?.gameObject.SetActive(false);
                SetMaterial(PathEditorStatic.prefabMat);
            }
        }
        isMaterialDirty = false;
    }

    bool isMaterialDirty = false;

    private bool isDraging = false;
    private bool isAlreadyDraging = false;
    private Vector2 pointerdownPos;

    private void TestDragMove() {
        if (isDraging) {
            if (isAlreadyDraging) {
                OnDraging();
            } else {
                // A press becomes a drag only after the pointer moves more than 3.5 pixels from
                // where it went down. From (100,100), a move to (102,102) is about 2.83 and does
                // nothing, while (103,103) is about 4.24 and starts moving. Releasing the button
                // ends the drag at any point.
                isAlreadyDraging = Vector2.Distance(UserInputUtility.MousePosition, pointerdownPos) > 3.5F;
            }
            if (UserInputUtility.GetUp(0)) {
                onEndDragMove();
            }
        } else {
            if (canBeginDragMove()) {
                onBeginDragMove();
            }
        }
    }

    private bool canBeginDragMove() {
        // Needs a press this frame on an agent that is already selected, over its body or its
        // handle, with the current tool None or View.
        if (UserInputUtility.GetDown(0) && isSelected) {
            if (isPointerStay || (handle && handle.IsPointerHovered())) {
                var t = VAEditor.RuntimeEditor_BT.Tools.Current;
                if (t == RuntimeTool.None || t == RuntimeTool.View) {
                    return true;
                }
            }
        }
        return false;
    }

    private w2sRoleNavPointAgentSelfRotate handle;

    internal void SetRotateHandle(w2sRoleNavPointAgentSelfRotate item) {
        handle = item;
        handle.gameObject.SetActive(false);
    }

    private bool dragRotate = false;

    private void onBeginDragMove() {
        if (handle) {
            // The body takes precedence: a press over both body and handle moves the point instead
            // of rotating it.
            dragRotate = handle.IsPointerHovered() && !isPointerStay;
        } else {
            dragRotate = false;
        }
        pointerdownPos = UserInputUtility.MousePosition;
        isAlreadyDraging = false;
        isDraging = true;
        if (dragRotate) {
            handle?.SetColorActive();
            SetMaterial(PathEditorStatic.prefabMat);
        } else {
            handle?.SetColorDeActive();
            SetMaterial(PathEditorStatic.prefabMatActived);
        }
    }

    private void OnDraging() {
        if (dragRotate) {
            dragRotateObj();
            return;
        }
        dragMove();
    }

    private void dragRotateObj() {
        var ray = UserInputUtility.mainCameraToScreenPointRay;

        //dragRotate
        if (VisionRaycastHelper.HittestStaticObjects(ray, out var hitinfo)) {
            transform.LookAt(hitinfo.point);
        } else if (CharacterDeployHelper.Ground.Raycast(ray, out var land)) {
            transform.LookAt(ray.GetPoint(land));
        }

        // Only yaw is kept, so the point stays level however high the target point is.
        var eulerAngle = transform.eulerAngles;
        eulerAngle.z = 0;
        eulerAngle.x = 0;
        transform.eulerAngles = eulerAngle;
        PathEditorStatic.LastSignedRole?.Seek(Player.Time.time);
    }

    private void dragMove() {
        var curr = UserInputUtility.mainCameraToScreenPointRay;

        //dragMove
        if (VisionRaycastHelper.HittestStaticObjects(curr, out var hitinfo1)) {
            // The point is lifted 0.05 units above the surface it lands on.
            transform.position = hitinfo1.point + Vector3.up * 0.05f;
        } else if (CharacterDeployHelper.Ground.Raycast(curr, out var enter)) {
            transform.position = curr.GetPoint(enter) + Vector3.up * 0.05f;
        }
        PathEditorStatic.LastSignedRole?.Seek(Player.Time.time);
    }

    private void onEndDragMove() {
        isDraging = false;
        isAlreadyDraging = false;
        // The drag start set materials directly, so marking them dirty lets the next Update
        // restore the ones that match selection and hover.
        SetMatDirty();
    }

    private void tryUpdateReferenceKey() {
        if (UserInputUtility.Get(0)) {
            Reference.position = transform.position;
            Reference.rotation = transform.rotation;
            // Refresh re-applies the stored values, then the grey role preview is redrawn.
            Refresh();
            PathEditorStatic.RoleRenderer.DrawGrey();
        }
    }

    internal void SetKey(RoleNaviPathKey key) {
        Reference = key;
        Refresh();
    }

    internal void Refresh() {
        // The key is the source of truth; with no key set, the transform is left unchanged.
        if (Reference != null) {
            transform.position = Reference.position;
            transform.rotation = Reference.rotation;
        }
    }

    internal void SetIndex(int index) {
        name = index.ToString();
    }

    internal void MarkAsEdit() {
        VAEditor.SetActiveGameObject(gameObject);
        PathEditorStatic.MarkAsSelected(this);
        VisionEditor.Editor.SetEditor(PathEditorStatic.RoleRenderer.GetGrayDrawer());
        Player.Seek(Player.Time.time);
    }

    private void agentWasSelected(ExposeToEditor arg0) {
        MarkAsEdit();
    }

    internal void MarkAsDeleted() {
        Parent.Delete(this);
    }

    public bool visible { get; set; } = true;

    internal void SetMaterial(Material mat) {
        // renderers are the child MeshRenderers gathered in Awake.
        foreach (var renderer in renderers) {
            renderer.material = mat;
        }
    }

    internal void SetMatDirty() {
        isMaterialDirty = true;
    }

    internal void onDeselected() {

    }

    public void OnCopy() {
        TalbevikDebug.NotImplementedException();
    }

    public void OnCut() {
        TalbevikDebug.NotImplementedException();
    }

    public void OnPaste() {
        TalbevikDebug.NotImplementedException();
    }

    public void OnDuplicate() {
        TalbevikDebug.NotImplementedException();
    }

    public void OnDelete() {
        TalbevikDebug.NotImplementedException();
    }

    public void OnCreate() {
        TalbevikDebug.NotImplementedException();
    }

    public void OnSelect() {
        PathEditorStatic.MarkAsSelected(this);
    }

    public void OnDeSelect() {
        TalbevikDebug.NotImplementedException();
    }

    internal void hitTestEnter() {

    }

    internal void hitTestExit() {

    }

    private class MyCollider : VisionRaycastComponent<w2sRoleNavPointAgent> {
        public BoxCollider collider;

        public override bool IntersectRay(Ray ray, out RaycastHit hitinfo) {
            hitinfo = new RaycastHit();
            // Reports no hit when the collider is missing or its object is inactive in the
            // hierarchy; the ray length has no limit.
            return collider && collider.gameObject.activeInHierarchy && collider.Raycast(ray, out hitinfo, float.PositiveInfinity);
        }
    }

}
