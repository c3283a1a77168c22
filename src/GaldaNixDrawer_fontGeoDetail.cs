/*
 * Holds the bold/italic/underline and alignment state of a text and reports changes through its
 * own events. Style, Align, CharSpacing and LineSpacing raise their event only when the new value
 * differs from the stored one. Style toggles do not set Style directly: their listeners set a
 * dirty flag, and Update rebuilds the style from the three toggles at most once per frame.
 * Alignment toggles call SetAlign when switched on, which stores the option in Align. SetStyle,
 * SetAlign and SetSpacing are the entry points for loading a text's current values.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GaldaNixDrawer_fontGeoDetail : MonoBehaviour
{
    [SerializeField]
    private Toggle bold;

    [SerializeField]
    private Toggle italy;

    [SerializeField]
    private Toggle underline;

    [SerializeField]
    private Toggle align_left;

    [SerializeField]
    private Toggle align_center;

    [SerializeField]
    private Toggle align_right;

    [SerializeField]
    private Toggle align_flush;

    [SerializeField]
    private Toggle charSpacing;

    [SerializeField]
    private Toggle lineSpacing;

    public UnityEvent<FontStyles> OnFontStyleChanged = new UnityFontStyleEvent();
    /// <summary>
    /// The alignment travels as an int holding a TextAlignmentOptions value; SetAlign does the
    /// cast.
    /// </summary>
    public UnityEvent<int> OnTextAlignChanged = new UnityFontAlignEvent();

    private class UnityFontStyleEvent : UnityEvent<FontStyles>{ }

    private class UnityFontAlignEvent : UnityEvent<int> { }

    private bool m_IsFontStyleDirty = false;
    /// <summary>
    /// Starts at 0, the value with no style bits; SetStyle or FontStyleDirtyCheck replace it.
    /// </summary>
    private FontStyles m_Style = 0;

    private int m_Align = 0;

    [SerializeField]
    private PropertyPop_Spacing spacingPanel;
    private bool m_IsSpacingPanelDirty;

    private float m_CharSpacing;
    private float m_LineSpacing;
    private float m_ActiveIndex = -2;

    /// <summary>
    /// Assigning an equal value does nothing, so re-applying the current style raises no event.
    /// </summary>
    public FontStyles Style
    {
        get { return m_Style; }
        set
        {
            if (m_Style != value)
            {
                m_Style = value;
                OnFontStyleChanged?.Invoke(value);
            }
        }
    }

    public int Align
    {
        get { return m_Align; }
        set
        {
            if (m_Align != value)
            {
                m_Align = value;
                OnTextAlignChanged?.Invoke(value);
            }
        }
    }

    /// <summary>
    /// Uses exact float comparison: any difference, however small, raises OnCharSpacingChanged.
    /// </summary>
    public float CharSpacing
    {
        get { return m_CharSpacing; }
        set
        {
            if (m_CharSpacing != value)
            {
                m_CharSpacing = value;
                OnCharSpacingChanged?.Invoke(value);
            }
        }
    }

    /// <summary>
    /// Line spacing is applied before character spacing, so listeners see LineSpacing change first;
    /// each property raises its event only if its value changed.
    /// </summary>
    internal void SetSpacing(float lineSpacing, float charSpacing)
    {
        this.LineSpacing = lineSpacing;
        this.CharSpacing = charSpacing;
    }

    internal void SetStyle(FontStyles fontStyle)
    {
        // Style is set first, which raises OnFontStyleChanged only if the style differs from the
        // stored one.
        this.Style = fontStyle;
        // The toggles follow the shown style without raising their events, so a later click
        // keeps its other bits.
        if (bold) bold.SetIsOnWithoutNotify((fontStyle & FontStyles.Bold) != 0);
        if (italy) italy.SetIsOnWithoutNotify((fontStyle & FontStyles.Italic) != 0);
        if (underline) underline.SetIsOnWithoutNotify((fontStyle & FontStyles.Underline) != 0);
    }

    /// <summary>
    /// Toggles are matched only for the top-row options: Top turns on the centre toggle, and
    /// TopJustified, TopFlush and TopGeoAligned all turn on the flush toggle. Any other alignment
    /// leaves the toggles as they are but is still stored in Align. Switching a toggle on runs its
    /// listener, which calls SetAlign with that toggle's own option. Example:
    /// SetAlign(TopJustified) with align_flush off and listeners attached turns align_flush on,
    /// re-enters with TopFlush and stores it, and then the outer call stores TopJustified.
    /// </summary>
    internal void SetAlign(TextAlignmentOptions alignment)
    {
        switch (alignment)
        {
            case TextAlignmentOptions.TopLeft: align_left.isOn = true; break;
            case TextAlignmentOptions.Top: align_center.isOn = true; break;
            case TextAlignmentOptions.TopRight: align_right.isOn = true; break;
            case TextAlignmentOptions.TopJustified: align_flush.isOn = true; break;
            case TextAlignmentOptions.TopFlush: align_flush.isOn = true; break;
            case TextAlignmentOptions.TopGeoAligned: align_flush.isOn = true; break;
        }
        Align = (int)alignment;
    }

    public UnityFloatEvent OnCharSpacingChanged = new UnityFloatEvent();
    public UnityFloatEvent OnLineSpacingChanged = new UnityFloatEvent();

    public float LineSpacing
    {
        get { return m_LineSpacing; }
        set
        {
            if (m_LineSpacing != value)
            {
                m_LineSpacing = value;
                OnLineSpacingChanged?.Invoke(value);
            }
        }
    }

    /// <summary>
    /// Listeners are attached in Start, so toggle changes made before then, such as those from
    /// SetAlign, do not re-enter through them.
    /// </summary>
    void Start()
    {
        RegisterEvent();
    }

    /// <summary>
    /// Only the style dirty flag is processed each frame.
    /// </summary>
    void Update()
    {
        FontStyleDirtyCheck();
    }

    private void TextSpacingDirtyCheck()
    {
        if (m_IsSpacingPanelDirty)
        {
            float nextActiveIndex = m_ActiveIndex;
            if (lineSpacing.isOn) { nextActiveIndex = 1; }
            else if(charSpacing.isOn) { nextActiveIndex = 2; }
            else { nextActiveIndex = 0; }
            if (m_ActiveIndex != nextActiveIndex)
            {
                m_ActiveIndex = nextActiveIndex;
                switch (nextActiveIndex)
                {
                    case 1: this.OpenLineSpacingPanel(); return;
                    case 2: this.OpenCharSpacingPanel(); return;
                    case 0: this.CloseCharSpacingPanel(); break;
                    default:break;
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the style from the three toggles alone: bold adds 1, italic 2 and underline 4,
    /// matching FontStyles.Bold, Italic and Underline. Example: bold and underline on give 5, which
    /// is Bold|Underline. Other bits that SetStyle loaded from the text do not survive a rebuild.
    /// </summary>
    private void FontStyleDirtyCheck()
    {
        if (m_IsFontStyleDirty)
        {
            m_IsFontStyleDirty = false;
            int resultFontStyle = 0;
            if (bold.isOn) { resultFontStyle += 1; }
            if (italy.isOn) { resultFontStyle += 2; }
            if (underline.isOn) { resultFontStyle += 4; }

            FontStyles nextFontStyle = (FontStyles)resultFontStyle;
            if (nextFontStyle != Style) { Style = nextFontStyle; }
        }
    }

    private void RegisterEvent()
    {
        // Style toggles only mark the style dirty, so several toggle changes in one frame lead to
        // a single Style update from Update.
        bold.onValueChanged.AddListener(BoldValueChanged);
        italy.onValueChanged.AddListener(ItalyValueChanged);
        underline.onValueChanged.AddListener(UnderLineValueChanged);
        align_center?.onValueChanged.AddListener(SetAlignCenter);
        align_left?.onValueChanged.AddListener(SetAlignLeft);
        align_right?.onValueChanged.AddListener(SetAlignRight);
        align_flush?.onValueChanged.AddListener(SetAlignFlush);
        charSpacing?.onValueChanged.AddListener(OpenCharSpacing);
        lineSpacing?.onValueChanged.AddListener(OpenLineShapcing);
    }

    private void OpenLineShapcing(bool arg0)
    {
        this.SetSpacingPanelDirty();
    }

    private void OpenCharSpacing(bool arg0)
    {
        this.SetSpacingPanelDirty();
    }

    private void SetSpacingPanelDirty()
    {
        m_IsSpacingPanelDirty = true;
    }

    private void OpenLineSpacingPanel()
    {
        Action<float> valueChanges = (float value) => { this.LineSpacing = value; };
        Func<float> init = () => { return this.LineSpacing; };
        spacingPanel.SetOn(init, valueChanges);
    }

    private void CloseLineSpacingPanel()
    {
        spacingPanel.SetOff();
    }

    private void OpenCharSpacingPanel()
    {
        Action<float> valueChanges = (float value) => { CharSpacing = value; };
        Func<float> init = () => { return CharSpacing; };
        spacingPanel.SetOn(init, valueChanges);
    }

    private void CloseCharSpacingPanel()
    {
        spacingPanel.SetOff();
    }


    /// <summary>
    /// Each handler ignores the off transition, so only the toggle being turned on sets the
    /// alignment; the flush toggle always applies TopFlush.
    /// </summary>
    private void SetAlignFlush(bool arg0) { if (arg0) { SetAlign(TextAlignmentOptions.TopFlush); } }
    private void SetAlignRight(bool arg0) { if (arg0) { SetAlign(TextAlignmentOptions.TopRight); } }
    private void SetAlignLeft(bool arg0) { if (arg0) { SetAlign(TextAlignmentOptions.TopLeft); } }
    private void SetAlignCenter(bool arg0) { if (arg0) { SetAlign(TextAlignmentOptions.Top); } }

    private void UnderLineValueChanged(bool arg0)
    {
        this.SetFontStyleDirty();
    }

    private void ItalyValueChanged(bool arg0)
    {
        this.SetFontStyleDirty();
    }

    private void BoldValueChanged(bool arg0)
    {
        this.SetFontStyleDirty();
    }

    private void SetFontStyleDirty()
    {
        m_IsFontStyleDirty = true;
    }
}
