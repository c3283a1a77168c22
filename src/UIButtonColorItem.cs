/*
 * Lets extra graphics follow a button's state. A button calls SetState on each item listed in it,
 * and the item cross-fades its graphic to the colour it holds for that state. The generic subclass
 * supplies the graphic by type, finding it on the same object or adding it there.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class UIButtonColorItem : MonoBehaviour
{
    [SerializeField]
    internal UIButton.CrossFadeColorProperties Properties = new UIButton.CrossFadeColorProperties(0.15f);

    protected abstract Graphic m_Graphic { get; }

    /// <summary>
    /// A white base colour lets the cross-faded state colours show unchanged.
    /// </summary>
    void Start()
    {
        if (m_Graphic)
        {
            m_Graphic.color = Color.white;
        }
    }

    /// <summary>
    /// An unknown state fades to white.
    /// </summary>
    public void SetState(UIButtonState state) {
        Color targetColor = Color.white;
        switch (state) {
            case UIButtonState.Normal:
                targetColor = Properties.NormalColor;
                break;
            case UIButtonState.Hovered:
                targetColor = Properties.HoverColor;
                break;
            case UIButtonState.Disabled:
                targetColor = Properties.DisableColor;
                break;
            default:
                break;
        }
        m_Graphic.CrossFadeColor(targetColor, Properties.FadeDuration, Properties.FadeIgnoreTimeScale, Properties.FadeUseAlpha);

    }


}
public abstract class UIButtonColorItemUGUI<T>:UIButtonColorItem where T:Graphic{

    T graphic;

    /// <summary>
    /// Looks the component up once and caches it, adding one if absent, so SetState always has a
    /// graphic to fade.
    /// </summary>
    protected override Graphic m_Graphic {
        get {
            if (!graphic) {
                graphic = GetComponent<T>();
            }
            if (!graphic) {
                graphic = gameObject.AddComponent<T>();
            }
            return graphic;
        }
    }




}
