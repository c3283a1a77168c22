using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Number field of the property rows: typed text or a horizontal drag changes Value, and every
/// change raises OnValueChanged with the new value.
/// </summary>
public class GaldaNixDrawer_NumberField : MonoBehaviour, IDragHandler
{
    [SerializeField] private InputField input;
    [SerializeField] private Text tips;

    private float m_Value;

    public UnityFloatEvent OnValueChanged = new UnityFloatEvent();

    /// <summary>
    /// Value change per pixel of horizontal drag.
    /// </summary>
    public float DragSensetive { get; set; } = 1f;

    /// <summary>
    /// When set, values are folded into (-180, 180], e.g. 270 becomes -90 and -180 becomes 180.
    /// </summary>
    public bool ClampAngle180 { get; set; }

    public bool interactable
    {
        get { return input == null || input.interactable; }
        set { if (input != null) input.interactable = value; }
    }

    public float Value
    {
        get { return m_Value; }
        set
        {
            if (ClampAngle180)
            {
                value = 180f - ((180f - value) % 360f + 360f) % 360f;
            }
            bool changed = m_Value != value;
            m_Value = value;
            if (input != null) input.text = value.ToString("0.###", CultureInfo.InvariantCulture);
            if (changed) OnValueChanged.Invoke(value);
        }
    }

    private void Awake()
    {
        if (input != null) input.onEndEdit.AddListener(Submit);
    }

    /// <summary>
    /// Text that is not a number puts the current value back.
    /// </summary>
    private void Submit(string text)
    {
        if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float v))
        {
            Value = v;
        }
        else
        {
            Value = m_Value;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!interactable) return;
        Value = m_Value + eventData.delta.x * DragSensetive;
    }

    /// <summary>
    /// The small label beside the field, e.g. "x" in grey.
    /// </summary>
    public void SetTipsText(string text, Color color)
    {
        if (tips == null) return;
        tips.text = text;
        tips.color = color;
    }
}
