/*
 * Holds the popup editors assigned in the inspector and exposes the text style popup through a
 * static accessor. Awake stores the instance that last awoke, so FontPop returns null until one
 * has.
 */
using UnityEngine;


public class GaldaNixDrawerPopupManager : RectMonoBehaviour
{
    static GaldaNixDrawerPopupManager singleton;

    [SerializeField]
    private PropertyPop_TextStyleSelections m_FontPop;

    [SerializeField]
    private PropertyPop_RotateControl m_RotateContrl;

    [SerializeField]
    private PropertyPop_Spacing m_SpacingEditor;

    [SerializeField]
    private PropertyPop_FontStyleEditor m_FontStyle;

    [SerializeField]
    private PropertyPop_LayerControl m_LayerControl;

    public static PropertyPop_TextStyleSelections FontPop
    {
        get
        {
            return singleton?.m_FontPop;
        }
    }

    protected override void Awake()
    {
        singleton = this;
    }
}
