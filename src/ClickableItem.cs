/*
 * Makes a hovered UI element clickable: on any frame where MouseOn holds and UserInputUtility
 * reports button 0 down, Update fires OnClick and then the onPointerClick hook. Hover changes from
 * the inherited OnStatesChanged event show or hide an optional hover display. The listener is
 * added in Start and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ClickableItem : UserHoveredObject {
    [SerializeField]
    private GameObject OnHoverDisplay;

    /// <summary>
    /// Editor default: the first MaskableGraphic found on a child becomes the hover display and
    /// starts hidden; the object's own graphic is skipped because the search includes it.
    /// </summary>
    private void Reset() {
        foreach (var item in GetComponentsInChildren<MaskableGraphic>()) {
            if (item.gameObject != gameObject) {
                OnHoverDisplay = item.gameObject;
                OnHoverDisplay.gameObject.SetActive(false);
                break;
            }
        }
    }

    protected override void Start() {
        base.Start();
        if (OnHoverDisplay != null) {
            OnHoverDisplay.SetActive(false);
        }

        OnStatesChanged.AddListener(OnHoverStateChange);
    }

    protected virtual void OnDestroy() {
        OnStatesChanged.RemoveListener(OnHoverStateChange);
    }

    protected virtual void Update() {
        if (workable()) {
            Invoke();
        }
    }

    void Invoke() {
        if (OnClick!=null) {
            OnClick.Invoke();
        }
        onPointerClick();
    }
    protected virtual void onPointerClick() { }
    private bool workable() { return MouseOn && UserInputUtility.GetDown(0); }

    public UnityEvent OnClick = new UnityEvent();
    private void OnHoverStateChange(bool arg0) {
        if (OnHoverDisplay) {
            OnHoverDisplay.SetActive(arg0);
        }
    }
}
