/*
 * Shows a tooltip once the pointer has rested on this element for HoverTime seconds. Enter and
 * exit events track one static currentHover, and the hover check set in Start is true only for
 * that instance. Update shows the tip once through VisionTipsText.ShowTipDirect and keeps the
 * returned callback; leaving, or pressing button 0, calls it with FadeOutTime and resets the
 * timer.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Graphics))]
public class PopupTipsText : UserRect, IPointerEnterHandler, IPointerExitHandler {

    protected override void Start() {
        _mouseOn =()=> currentHover&&currentHover==this;
    }

    static PopupTipsText currentHover;

    [SerializeField]private float HoverTime=0.5f;
    [SerializeField][TextArea(4, 10)]
    private string Text = string.Empty;
    [SerializeField]
    private float FadeOutTime=0.25f;
    [SerializeField]
    private Vector2 offset=Vector2.zero;
    [Header("屏幕空间默认起始位置")]
    [SerializeField]
    private VisionTipsText.Pointer Pointer = VisionTipsText.Pointer.topleft;

    private float StayTime;
    private float ExistTime;
    private bool m_AlreadyDisplay=false;
    Action<float> OnExitHover;

    private void Update() {
        if (MouseOn) {
            ExistTime += Time.deltaTime;
        } else {
            QuitDisplay();
        }

        if (UserInputUtility.GetDown(0)) {
            QuitDisplay();
        }
        if(ExistTime> HoverTime && !m_AlreadyDisplay) {
            m_AlreadyDisplay = true;
            OnExitHover= VisionTipsText.ShowTipDirect(Text,offset, Pointer);
        }        

    }

    private void QuitDisplay() {
        ExistTime = 0;
        OnExitHover?.Invoke(FadeOutTime);
        OnExitHover = null;
        m_AlreadyDisplay = false;
    }

    public void OnPointerExit(PointerEventData eventData) {
        // Clears only if this instance is still current, so a late exit cannot cancel a newer
        // hover.
        if (currentHover && currentHover == this) {
            currentHover = null;
        }
    }

    public void OnPointerEnter(PointerEventData eventData) {
        currentHover = this;
    }
}
