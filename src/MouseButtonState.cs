/*
 * Colours a Graphic by mouse key state and passes the same state to every child MouseButtonState,
 * so one call recolours a whole button drawing. Normal, Highlight and Active use the three
 * serialized colours; None only records ActiveState and leaves the colour as it was, though
 * children still receive it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MouseButtonState : MonoBehaviour {
    [System.Serializable]
    private struct ButtonColor {
        public Color normal;
        public Color highlight;
        public Color actived;
    }

    /// <summary>
    /// Normal defaults to white with zero alpha, so an idle button is invisible.
    /// </summary>
    [SerializeField]
    private ButtonColor colors = new ButtonColor() {
        normal = new Color(1, 1, 1, 0),
        highlight = Color.white,
        actived = Color.white
    };

    public enum MouseKeyState {
        None = -1,
        Normal,
        Highlight,
        Active
    }

    public MouseKeyState ActiveState { get; private set; }

    Graphic m_graphic;
    public Graphic graphic {
        get {
            // Fetched on first use and cached; fetched again whenever the cached reference is
            // missing or destroyed.
            if (!m_graphic) { m_graphic = GetComponent<Graphic>(); }
            return m_graphic;
        }
    }

    [SerializeField]
    MouseButtonState[] children;

    public void SetButtonState(MouseKeyState state) {
        ActiveState = state;
        switch (state) {
            case MouseKeyState.Normal:
                activeColor(colors.normal);
                break;
            case MouseKeyState.Highlight:
                activeColor(colors.highlight);
                break;
            case MouseKeyState.Active:
                activeColor(colors.actived);
                break;
            default:
                break;
        }
        foreach (var child in children) {
            child.SetButtonState(state);
        }
    }

    void activeColor(Color c) {
        graphic.color = c;
    }

}
