/*
 * Text bubble that sizes itself to its TextMeshPro text, applies a style preset, raises
 * onPointerClick when clicked, and swaps in zoom-in or zoom-out animation components. SetDirty,
 * also reached through Refresh, recomputes the size and then reapplies sourceContent.data, so
 * sourceContent must be set first.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class DialogRoleText : CharacterDialog , IPointerClickHandler {
    [SerializeField]
    TMP_Text txtComponent;
    public Vector2 sizeOffset = new Vector2(20, 20);

    internal UnityEvent onPointerClick = new UnityEvent();

    public void OnPointerClick(PointerEventData eventData) {
        onPointerClick?.Invoke();
    }
    public override void SetText(string val)
    {
        txtComponent.text = val;
        RecomputeSize();
    }

    /// <summary>
    /// Width is at least 80, height follows the text, then sizeOffset pads both. For example,
    /// preferred 50 by 30 becomes 80 by 30, then 100 by 50 with the default padding.
    /// </summary>
    protected virtual void RecomputeSize() {
        var computedWidth = txtComponent.preferredWidth;
        if (computedWidth < 80) {
            computedWidth = 80;
        }
        var size = Rect.sizeDelta;
        size.x = computedWidth;
        Rect.sizeDelta = size;

        var computedHeight = txtComponent.preferredHeight;
        size.y = computedHeight;
        Rect.sizeDelta = size + sizeOffset;
    }

    internal virtual void UpdateProperties(DialogRoleStylePreset data) {
        Style.SetBackgroundColor(data.dialogColor);
        Style.SetTextColor(data.fontColor);
        Rect.anchoredPosition = data.offset;
        Rect.localScale = Vector3.one* data.dialogLocalScale;
    }

    internal virtual void Refresh()
    {
        SetDirty();
    }

    /// <summary>
    /// Old animation components are removed first so that zoom-in and zoom-out never run together;
    /// the zoom target comes from the content's scale.
    /// </summary>
    internal void beginAnimate(CharacterDialogContent content) {
        DestroyOldComponentsImmediately();
        var ani = this.gameObject.AddComponent<TransformScaleZoomIn>();
        ani.MaximalSize = content.data.dialogLocalScale;
        ani.Init();
    }

    /// <summary>
    /// DestroyImmediate removes them within the same call, before the next animation component is
    /// added.
    /// </summary>
    private void DestroyOldComponentsImmediately() {
        var allcomps = this.gameObject.GetComponents<CharacterAnimateScripts>();
        if (allcomps != null && allcomps.Length != 0) {
            for (int i = 0, len = allcomps.Length; i < len; i++) {
                DestroyImmediate(allcomps[i]);
            }
        }
    }

    internal void beginInVisible() {
        DestroyOldComponentsImmediately();
        var ani = this.gameObject.AddComponent<TransformScaleZoomOut>();
        ani.MaximalSize = transform.localScale.x;
    }

    internal void SetDirty() {
        RecomputeSize();
        UpdateProperties(sourceContent.data);
    }
}
