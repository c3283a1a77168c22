/*
 * Base for a foldable material-settings panel: a button toggles folded and unfolded, and Update
 * eases the rect's height toward a target, reporting each step through RectSizeChanged. Folding
 * disables the fields from GetFields and targets 32 units; unfolding enables them and targets 42
 * plus each field's height and 10 units of spacing. Subclasses set Material and raise
 * onValueChanged after writing to it.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class MaterialSDF_Module: RectMonoBehaviour
{
    [SerializeField]
    UnityEngine.UI.Button unfoldButton;
    [SerializeField]
    UnityEngine.UI.Graphic folded;
    [SerializeField]
    UnityEngine.UI.Graphic unfolded;

    [HideInInspector]
    public UnityFloatEvent RectSizeChanged = new UnityFloatEvent();
    bool Folded = true;
    public UnityEvent onValueChanged = new UnityEvent();

    protected abstract GaldaNixDrawer_MAT_MODULE_FIELD[] GetFields();
    public Material Material { get; protected set; }

    public virtual float Height 
    {
        get =>Rect.rect.size.y;
    }

    bool runAnimate = true;
    int DestinateHeight = 32;
    protected override void Start()
    {
        base.Start();
        unfoldButton.transition = UnityEngine.UI.Selectable.Transition.None;
        unfoldButton.onClick.AddListener(unfoldButtonClicked);
        folded.gameObject.SetActive(true);
        unfolded.gameObject.SetActive(false);
    }
    void Update()
    {
        if (runAnimate)
        {
            Vector2 sizeDetal = Rect.sizeDelta;
            // Each frame closes 32.5% of the gap and snaps once within 1 unit. Example: from 32
            // toward 100, the first frame gives 32 + 0.325*68 = 54.1.
            sizeDetal.y = Mathf.Lerp(sizeDetal.y, DestinateHeight, 0.325f);
            if (Mathf.Abs(sizeDetal.y - DestinateHeight) < 1)
            {
                sizeDetal.y = DestinateHeight;
            }
            Rect.sizeDelta = sizeDetal;
            // Animation stops once the rect's height, cut to an int, equals the target.
            runAnimate = !(DestinateHeight == (int)Rect.rect.size.y);

            RectSizeChanged?.Invoke(sizeDetal.y);
        }
    }

    private void unfoldButtonClicked()
    {
        if (Folded)
        {
            UnFold();
        }
        else
        {
            Fold();
        }
    }

    /// <summary>
    /// Reapplies the current state so the target height follows a changed field list, for example
    /// after a texture field is shown or hidden.
    /// </summary>
    protected void ReComputeItemHeight()
    {
        if (Folded)
        {
            Fold();
        }
        else
        {
            UnFold();
        }
    }

    private void Fold()
    {
        runAnimate = true;
        Folded = true;
        foreach (var item in GetFields())
        {
            item.Disable();
        }
        DestinateHeight = 32;
        folded.gameObject.SetActive(true);
        unfolded.gameObject.SetActive(false);
    }

    private void UnFold()
    {
        runAnimate = true;
        Folded = false;
        var fields = GetFields();
        DestinateHeight = 42;
        for (int i = 0; i < fields.Length; i++)
        {
            fields[i].Enable();
            // Example: two fields 20 tall give 42 + 30 + 30 = 102.
            DestinateHeight += fields[i].Height + 10;
        }
        folded.gameObject.SetActive(false);
        unfolded.gameObject.SetActive(true);
    }
}
