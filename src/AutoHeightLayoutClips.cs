/*
 * A clip in an AutoHeightLayout stack: on Start it registers with the nearest AutoHeightLayout
 * above it. The layout reads its height and sets the target y that the clip stores and eases its
 * anchored y toward every frame. RectMonoBehaviour supplies the cached RectTransform.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class AutoHeightLayoutClips : RectMonoBehaviour
{
    public float speed = 20f;
    float positionY = 0f;

    public float Position
    {
        get { return Rect.anchoredPosition.y; }
    }
    public float ItemHeight
    {
        get
        {
            // Inactive clips report 0 so they take no room in the stack.
            if (base.gameObject.activeInHierarchy)
            {
                return Rect.rect.height;
            }
            return 0f;
        }

    }

    internal void SetPosition(float startPosition)
    {
        positionY = startPosition;
    }

    protected override void Start()
    {
        base.Start();
        // Until the layout assigns a target, the clip defaults to sitting one own height below the
        // top.
        if(positionY == 0)
        {
            positionY = -ItemHeight;
        }
        

        base.GetComponentInParent<AutoHeightLayout>().Register(this);
    }

    protected override void OnEnable()
    {
        base.GetComponentInParent<AutoHeightLayout>()?.SetDirty();
    }

    protected override void OnDisable()
    {
        base.GetComponentInParent<AutoHeightLayout>()?.SetDirty();
    }

    protected override void OnDestroy()
    {
        try
        {
            base.GetComponentInParent<AutoHeightLayout>()?.UnRegister(this);
        }
        catch
        {

        }

    }

    private void Update()
    {
        var position = Rect.anchoredPosition;
        // The Lerp factor is speed times frame time: at speed 20 and 60 fps about a third of the
        // gap closes per frame, and factors of 1 or more land exactly on the target.
        position.y = Mathf.Lerp(position.y, positionY, speed * Time.deltaTime);
        Rect.anchoredPosition = position;
    }

}

public class RectMonoBehaviour : UIBehaviour
{
    private RectTransform m_Rect;
    public RectTransform Rect
    {
        get
        {
            if (!m_Rect)
                m_Rect = transform as RectTransform;
            return m_Rect;
        }
    }
}
