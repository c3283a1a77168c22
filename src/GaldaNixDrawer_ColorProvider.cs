using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Colour swatch of a property row. A click starts picking (OnStartPickColorColor); while
/// UpdatePickingState answers true, OnPickingColor is raised each frame so the owner can feed the
/// picked colour back through SetColor, which raises OnValueChanged.
/// </summary>
public class GaldaNixDrawer_ColorProvider : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private Graphic targetGraphic;

    public UnityColorEvent OnValueChanged = new UnityColorEvent();
    public UnityEvent OnStartPickColorColor = new UnityEvent();
    public UnityEvent OnPickingColor = new UnityEvent();

    /// <summary>
    /// Asked each frame while picking: is the picker still open?
    /// </summary>
    public Func<bool> UpdatePickingState;

    private Color m_Color = Color.white;
    private bool picking;

    public void OnPointerClick(PointerEventData eventData)
    {
        picking = true;
        OnStartPickColorColor.Invoke();
    }

    private void Update()
    {
        if (!picking) return;
        if (UpdatePickingState != null && UpdatePickingState())
        {
            OnPickingColor.Invoke();
        }
        else
        {
            picking = false;
        }
    }

    /// <summary>
    /// Shows the colour; OnValueChanged is raised only when it differs from the shown one.
    /// </summary>
    public void SetColor(Color color)
    {
        if (targetGraphic != null) targetGraphic.color = color;
        if (m_Color == color) return;
        m_Color = color;
        OnValueChanged.Invoke(color);
    }
}
