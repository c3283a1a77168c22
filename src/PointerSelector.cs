/*
 * A 3D pointer that follows a bound point and switches to highlighted materials and its animation
 * while it is the drag editor's last hit. Every instance shares materials built once from one
 * shader and a color profile. Start wraps each child collider so vision raycasts can hit the
 * pointer. The ITransformTarget setters move the transform, then push the new position into the
 * binder and fire its change callback. SetBinder must run before the first Update, because Update
 * and the setters read the binder.
 */
using UnityEngine;

public class PointerSelector : MonoBehaviour,ITransformTarget
{
    static string sahderName = "Battlehub/RTHandles/Models/ArrowShader";
    private static Shader uiShader= null;

    [SerializeField]
    MeshRenderer pointer;
    [SerializeField]
    MeshRenderer cross1;
    [SerializeField]
    MeshRenderer cross2;
    /// <summary>
    /// Static and created only in the first Awake, so all pointers share these three materials and
    /// a color change affects every pointer.
    /// </summary>
    static Material m_PointerMaterial;
    static Material m_CrossPointMaterial;
    static Material m_deactivedMaterial;
    AutoAnimationCurveAnimate animator;
    static Color pointer_normal;
    static Color pointer_hovered;
    static Color pointer_actived;
    public bool isSelected { get { return ObjectDragMoveRelativeEditor.lastHited == this; } }
    PointBinder activedBinder;
    bool lastSelectedState = false;
    private bool m_IsDraging = false;
    public bool isDraging => m_IsDraging;
    private void Awake()
    {
        // uiShader doubles as the once-only guard for the material setup.
        if(uiShader == null)
        {
            uiShader = Global.Data.GetNamedAssets<Shader>(sahderName);
            m_PointerMaterial = new Material(uiShader);
            m_CrossPointMaterial = new Material(uiShader);
            m_deactivedMaterial = new Material(uiShader);
            var cpf = Global.Data.GetNamedAssets<ColorProfile>("_cpf_02");
            m_PointerMaterial.color = cpf["_3d_pointer_active_arrow"];
            m_CrossPointMaterial.color = cpf["_3d_pointer_active_corss"];
            m_deactivedMaterial.color = cpf["_3d_pointer_deactive"];
        }
    }

    private void Start()
    {
        animator = GetComponentInChildren<AutoAnimationCurveAnimate>(true);
        foreach (var item in GetComponentsInChildren<Collider>())
        {
            // Each child collider gets a MyCollider, which just forwards ray tests to that
            // collider.
            item.gameObject.AddComponent<MyCollider>().Collider=item;
        }
        deactived();
    }

    class MyCollider : VisionRaycastComponent<PointerSelector>
    {
        internal Collider Collider;
        public override bool IntersectRay(Ray ray, out RaycastHit hitinfo)
        {
            // Accepts hits up to 65535 units along the ray.
            return Collider.Raycast(ray, out hitinfo, 65535);
        }
    }

    internal void activeDragMove()
    {
        // Hands this pointer to the drag-move system; m_IsDraging stays true until Comfirm clears
        // it.
        VisionModelDragMove.EnableReplace(this);
        m_IsDraging = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Materials and animation change only on a selection edge, found by comparing with
        // lastSelectedState, which active and deactived keep current.
        if(lastSelectedState != isSelected)
        {
            if (isSelected)
                active();
            else
                deactived();
        }
        // While not selected the pointer snaps to the binder point every frame. While selected it
        // keeps its own position, which the setters write back into the binder.
        if(!isSelected)
        transform.position = activedBinder.point;
    }

    internal void SetBinder(PointBinder point)
    {
        activedBinder = point;
        transform.position = activedBinder.point;
    }

    internal void Clear()
    {
        activedBinder = null;
    }

    private void active()
    {
        animator.enabled = true;
        pointer.material = m_PointerMaterial;
        cross1.material = m_CrossPointMaterial;
        cross2.material = m_CrossPointMaterial;
        lastSelectedState = true;
    }
    private void deactived()
    {
        animator.enabled = false;
        pointer.material = m_deactivedMaterial;
        cross1.material = m_deactivedMaterial;
        cross2.material = m_deactivedMaterial;
        lastSelectedState = false;
    }

    public virtual void Comfirm()
    {
        TalbevikDebug.LogEditor("ITransformTarget.Comfirm", TalbevikDebugLogType.Normal_3);
        m_IsDraging = false;
    }

    public Vector3 GetEulerAngles()
    {
        return transform.eulerAngles;
    }

    public Vector3 GetPosition()
    {
        return transform.position;
    }

    public Quaternion GetRotation()
    {
        return transform.rotation;
    }

    public float GetScale()
    {
        // Scale is read from the y axis only and clamped to 0.01–100, the same range SetLocalScale
        // applies.
        return Mathf.Clamp(transform.localScale.y, 0.01f, 100);
    }

    public virtual Bounds ReComputeBounds()
    {
        // A fixed unit box centred half a unit above the origin, independent of the transform.
        return new Bounds(Vector3.up * 0.5f, Vector3.one);
    }

    public void SetEulerAngles(Vector3 angle)
    {
        transform.eulerAngles = angle;
        transformDataChagned();
    }

    public virtual void SetLocalScale(float scale)
    {
        scale = Mathf.Clamp(scale, 0.01f, 100);
        transform.localScale = Vector3.one * scale;
        transformDataChagned();
    }

    public virtual void SetPosition(Vector3 position)
    {
        transform.position = position;
        transformDataChagned();
    }

    public virtual void SetRotation(Quaternion rotation)
    {
        transform.rotation = rotation;
        transformDataChagned();
    }

    protected virtual void transformDataChagned()
    {
        // Writes and notifies only when the position changed, so a rotation or scale change alone
        // fires no callback. Unity's Vector3 inequality is approximate, so tiny moves may not
        // notify.
        if (activedBinder.point != transform.position)
        {
            activedBinder.point = transform.position;
            activedBinder.changeCallback?.Invoke(activedBinder.point);
        }
    }
}
