/*
 * Tooltip that opens at this element's own position rather than at a fixed screen corner. Objects
 * with a raycast-target Graphic take hover from a UserDetectable component; others use the base
 * UserRect check. After HoverTime seconds of hover, Update shows Text at the element's canvas
 * position plus offset with a bottom-left pointer. Leaving or pressing button 0 fades it out over
 * FadeOutTime. SetText changes the text used the next time the tip opens.
 */
using System;
using TalbevikCor.Unity.Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 绑定到节目显示位置上
/// </summary>
public class PopupTipsTextFollow : UserRect {

    [SerializeField]
    private float HoverTime = 0.5f;
    [SerializeField]
    [TextArea(4, 10)]
    private string Text = string.Empty;
    [SerializeField]
    private Vector2 offset = Vector2.zero;
    float FadeOutTime = 0.25f;

    private float StayTime;
    private float ExistTime;
    private bool m_AlreadyDisplay = false;
    Action<float> OnExitHover;
    Canvas canvas;

    protected override void Awake() {
        Graphic g = GetComponent<Graphic>();
        if (g&&g.raycastTarget==true) {
            // Hover now comes from the UserDetectable on this object, and base.Awake is skipped in
            // this branch.
            UserDetectable ud = MonoHelper.RawComponent<UserDetectable>(gameObject);

            _mouseOn = () => ud.MouseOn;
        } else {
            base.Awake();
        }
    }

    private void Update() {
        if (MouseOn) {
            ExistTime += Time.deltaTime;
        } else {
            // Resets only while a tip is shown, so shorter hovers add up: two separate 0.3 s
            // hovers reach 0.6 s and open the tip.
            if (m_AlreadyDisplay) {
                QuitDisplay();
            }
        }

        if (UserInputUtility.GetDown(0)) {
            if(m_AlreadyDisplay)
                QuitDisplay();
        }
        if (ExistTime > HoverTime && !m_AlreadyDisplay) {
            m_AlreadyDisplay = true;
            OnExitHover = VisionTipsText.ShowTipDirect(Text, GetScreenPosition() + offset, VisionTipsText.Pointer.bottomleft);
        }

    }

    public void SetText(string str) {
        Text = str;
    }
    /// <summary>
    /// 把世界坐标转为屏幕坐标，再进一步转为UI的坐标系
    /// </summary>
    /// <returns></returns>
    private Vector2 GetScreenPosition() {
        // The parent Canvas is looked up once and cached.
        if (!canvas) {
            canvas = GetComponentInParent<Canvas>();
        }

        var uiRectTransform = canvas.transform as RectTransform;

        RenderMode mode = canvas.renderMode;
        switch (mode) {
            case RenderMode.WorldSpace:
                return transform.position;
            // For overlay canvases: offset from the canvas centre, divided by the scale, plus half the
            // canvas size, gives coordinates measured from the bottom-left.
            case RenderMode.ScreenSpaceOverlay:
                float scale = canvas.transform.lossyScale.y;
                Vector3 pivotDiff=new Vector3(uiRectTransform.rect.width / 2, uiRectTransform.rect.height / 2);
                // With scale 2, a canvas at (960,540) sized 960x540 and the element at (200,100):
                // (-760,-440)/2 + (480,270) gives (100,50).
                return (transform.position - canvas.transform.position) / scale + pivotDiff;

            // Camera-space canvases give (0,0), so only offset places the tip.
            case RenderMode.ScreenSpaceCamera:
            default:
                return Vector2.zero;
        }
    }

    private void QuitDisplay() {
        ExistTime = 0;
        OnExitHover?.Invoke(FadeOutTime);
        OnExitHover = null;
        m_AlreadyDisplay = false;
    }
}
