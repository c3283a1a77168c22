/*
 * Edits a GaldaNix_2DBase in the inspector. Start hooks the position, size and name fields and the
 * layer and rotate toggles to their handlers. SetProperty and MarkAsDirty copy the target's name,
 * anchored position and rect size into the fields. Any position or size edit writes both vectors
 * back and, when the 2D editor rect singleton is active, tells it the source rect moved. The
 * toggles open and close the layer and rotate popups.
 */
using UnityEngine;
using UnityEngine.UI;

public class GaldaNixDrawer_2DBase : TalbevikCor.PropertyDrawer<GaldaNix_2DBase>  
{
    [SerializeField]
    private Toggle layerOptions;
    [SerializeField]
    private Toggle alignOptions;
    [SerializeField]
    private Toggle rotateOptions;
    [SerializeField]
    private Button lockObject;
    [SerializeField]
    private Button copyObject;
    [SerializeField]
    private Button deleteObject;


    [SerializeField]
    private GaldaNixDrawer_NumberField positionX;
    [SerializeField]
    private GaldaNixDrawer_NumberField positionY;
    [SerializeField]
    private GaldaNixDrawer_NumberField sizeX;
    [SerializeField]
    private GaldaNixDrawer_NumberField sizeY;
    [SerializeField]
    private Toggle linkSize;

    [SerializeField]
    [Header("pop up")]
    private PropertyPop_LayerControl layer;
    [SerializeField]
    private PropertyPop_RotateControl rotate;

    [SerializeField]
    [Header("pop up")]
    private InputField objectNameField;


    // Use this for initialization
    void Start()
    {
        layerOptions.onValueChanged.AddListener(layCtrlValueChanged);
        rotateOptions.onValueChanged.AddListener(rotateCtrlValueChanged);

        positionX.OnValueChanged.AddListener(positionChanged);
        positionY.OnValueChanged.AddListener(positionChanged);
        sizeX.OnValueChanged.AddListener(sizeChanged);
        sizeY.OnValueChanged.AddListener(sizeChanged);

        objectNameField.onValueChanged.AddListener(nameFieldValueChanged);
    }

    void rectBaseDataChanged()
    {
        // Position and size are both written on a change to any one field, so the other field's
        // shown value is sent back as well.
        reference.SetAnchorPosition(getAnchorPosition());
        reference.SetSizeDelta(getSizeDelta());

        // The singleton may not exist, so it is checked before its game object is read.
        if (SingleInstance2DEditorEditorRect.singleton != null && SingleInstance2DEditorEditorRect.singleton.gameObject.activeInHierarchy)
            SingleInstance2DEditorEditorRect.singleton?.SourceRectPositionChange();
    }
    Vector2 getSizeDelta()
    {
        return new Vector2(sizeX.Value, sizeY.Value);
    }
    Vector2 getAnchorPosition()
    {
        return new Vector2(positionX.Value, positionY.Value);
    }

    void sizeChanged(float arg0)
    {
        rectBaseDataChanged();
    }

    void positionChanged(float arg0)
    {
        rectBaseDataChanged();
    }
    void nameFieldValueChanged(string arg0)
    {
        reference.setName(arg0);
    }

    void rotateCtrlValueChanged(bool arg0)
    {
        if (arg0)
        {
            // The rotate popup keeps this toggle so that a click outside it can turn the toggle
            // off. Turning it off raises onValueChanged with false, which reaches SetOff below.
            rotate.SetOn(rotateOptions);
        }
        else
        {
            rotate.SetOff();
        }
    }

    void layCtrlValueChanged(bool arg0)
    {
        if (arg0)
        {
            layer.SetOn();
        }
        else
        {
            layer.SetOff();
        }
    }

    public override void SetProperty(GaldaNix_2DBase property)
    {
        this.reference = property;

        UpdateValueByReference();
    }
    
    /// <summary>
    /// Both vectors are read from the target before any field is set. This keeps the four fields
    /// from one snapshot even if setting a field feeds back into the target.
    /// </summary>
    void UpdateValueByReference()
    {
        var size = reference.getSizeDelta();
        var pos = reference.GetPosition();

        objectNameField.text = reference.GetName();
        positionX.Value = pos.x;
        positionY.Value = pos.y;
        sizeX.Value = size.x;
        sizeY.Value = size.y;
    }

    /// <summary>
    /// The fields are re-read at once rather than on a later frame.
    /// </summary>
    public override void MarkAsDirty()
    {
        UpdateValueByReference();
    }
}
