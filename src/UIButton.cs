/*
 * Button behaviour built on a Graphic. It tracks a Normal, Hovered or Disabled state from its
 * interactable flag and the inherited MouseOn, cross-fades its own graphic to the colour for that
 * state, and passes the state on to each listed colour item. Hover changes arrive through the
 * inherited OnMouseEnter and OnMouseExit events, which are subscribed in Awake. Enable and
 * DisalbeEnable switch interactability. Clicks raise OnClick only while the button is
 * interactable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Button with fade color.
/// </summary>
[RequireComponent(typeof(Graphic))]
[RequireComponent(typeof(SpecialCursorForUIControls))]
public class UIButton : UserHoveredObject,IPointerClickHandler {
    Graphic _graphic;
    [SerializeField]
    UIButtonColorItem[] ColorItems;

    /// <summary>
    /// Resolves the Graphic lazily and adds an Image if none is found, so callers get a graphic
    /// even on a bare object.
    /// </summary>
    Graphic m_Graphic {
        get {
            if (!_graphic) {
                _graphic = GetComponent<Graphic>();
            }
            if (!_graphic) {
                _graphic = gameObject.AddComponent<Image>();
            }
            return _graphic;
        }
    }

    public UIButtonState State { get { return m_State; } }
    public bool interactable { get { return m_interactable; } }

    [System.Serializable]
    public struct CrossFadeColorProperties {
        public Color NormalColor;
        public Color HoverColor;
        public Color DisableColor;
        [Range(0,10)]
        public float FadeDuration;
        public bool FadeIgnoreTimeScale;
        public bool FadeUseAlpha;
        /// <summary>
        /// These colours reach colour items unchanged. The button's own field replaces all three
        /// colours in its initializer.
        /// </summary>
        public CrossFadeColorProperties (float _fadeDuration = 0.15f) {
            HoverColor = new Color(0.204f, 0.496f, 1);
            NormalColor = new Color(0.376f, 0.572f, 0.906f);
            DisableColor = new Color(.5f, .5f, .5f,0.5f);
            FadeDuration = _fadeDuration;
            FadeIgnoreTimeScale = true;
            FadeUseAlpha = true;
        }
    }

    /// <summary>
    /// White when normal. The fade lasts 0.15 seconds and, through the constructor's flags, ignores
    /// time scale and includes alpha.
    /// </summary>
    [SerializeField]
    CrossFadeColorProperties m_AnimateProperties = new CrossFadeColorProperties(0.15f) {
        HoverColor = new Color(0.376f, 0.572f, 0.906f),
        NormalColor = new Color(1, 1, 1),
        DisableColor = new Color(.5f, .5f, .5f, 0.5f)
    };

    [SerializeField]
    bool m_interactable = true;

    public UnityEvent OnClick = new UnityEvent();
    [SerializeField]
    private UIButtonState m_State = UIButtonState.Normal;

    void Reset () {
        if (!GetComponent<Graphic>()) {
            gameObject.AddComponent<Image>();
        }
    }

    /// <summary>
    /// Sets the graphic to white because CrossFadeColor tints relative to the graphic's base
    /// colour; with a white base, the target colours show as they are.
    /// </summary>
    void Awake () {
        base.Start();
        if (m_Graphic) {
            m_Graphic.color = Color.white;
        }
        // Hover events only recompute the state, and the colour follows from OnButtonStateChange.
        OnMouseEnter.AddListener(MouseEnterItem);
        OnMouseExit.AddListener(MouseExitItem);
        OnButtonStateChange();
    }

    private void OnEnable () {
        OnStateChanged();
    }

    private void MouseExitItem () {
        OnStateChanged();
    }

    private void MouseEnterItem () {
        OnStateChanged();
    }

    public void Enable () {
        m_interactable = true;
        OnStateChanged();
    }

    public void DisalbeEnable () {
        m_interactable = false;
        OnStateChanged();
    }

    /// <summary>
    /// Disabled takes priority over hover, so a non-interactable button stays Disabled even under
    /// the mouse.
    /// </summary>
    void OnStateChanged () {
        if (!interactable) {
            m_State = UIButtonState.Disabled;
        }else {
            m_State = (MouseOn ? UIButtonState.Hovered : UIButtonState.Normal);
        }
        OnButtonStateChange();
    }

    /// <summary>
    /// An unknown state falls back to white. Colour items receive the state rather than a colour,
    /// so each one fades with its own properties.
    /// </summary>
    void OnButtonStateChange () {
        Color targetColor = Color.white;
        switch (State) {
            case UIButtonState.Normal:
                targetColor = m_AnimateProperties.NormalColor;
                break;
            case UIButtonState.Hovered:
                targetColor = m_AnimateProperties.HoverColor;
                break;
            case UIButtonState.Disabled:
                targetColor = m_AnimateProperties.DisableColor;
                break;
            default:
                break;
        }
        m_Graphic?.CrossFadeColor(targetColor, m_AnimateProperties.FadeDuration, m_AnimateProperties.FadeIgnoreTimeScale, m_AnimateProperties.FadeUseAlpha);
        if (ColorItems != null) {
            for (int i = 0; i < ColorItems.Length; i++) {
                var itemx = ColorItems[i];
                itemx.SetState(State);
            }
        }
    }

    /// <summary>
    /// Clicks on a disabled button are swallowed and OnClick is not raised.
    /// </summary>
    public void OnPointerClick (PointerEventData eventData) {
        if (interactable) OnClick?.Invoke();
    }

}
