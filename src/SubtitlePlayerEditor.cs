/*
 * Drag handle for the subtitle area that moves it only within its parent's height and saves its
 * bottom edge into SrtSetting.PositionY. Its graphic appears on pointer enter and hides on release
 * away from it or on exit unless dragging. A double-click while the pointer is over it puts the
 * owning SubtitlePlayer's visible children into edit mode. Input is ignored while VAEditor.Actived
 * is true.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;
using UnityEngine.UI;

using Debug = UnityEngine.Debug;

public class SubtitlePlayerEditor : DragMoveGraphicAnchorPosition
    , IPointerEnterHandler
    , IPointerExitHandler {

    bool isDirty;

    /// <summary>
    /// Reads and writes the shared subtitle setting directly; nothing is cached here.
    /// </summary>
    float offset {
        get {
            return SubtitlePlayer.SrtSetting.PositionY;
        }
        set {
            SubtitlePlayer.SrtSetting.PositionY = value;
        }
    }

    bool MouseIn;

    Graphic m_graphic;

    public Graphic Graphic {
        get {
            if (!m_graphic) {
                m_graphic = GetComponent<Graphic>();
            }
            return m_graphic;
        }
    }

    [SerializeField]
    SubtitlePlayer manager;

    protected override void Start() {
        base.Start();
        SetGraphicAlpha(0);
        if (!manager) {
            manager = GetComponentInParent<SubtitlePlayer>();
        }

        // The stored offset is the bottom edge, so the centre is offset plus half the height:
        // offset 40 with height 60 gives y = 70.
        var pos = Rect.anchoredPosition;
        pos.y = offset + Rect.rect.height / 2;
        Rect.anchoredPosition = pos;
    }

    /// <summary>
    /// The dirty flag lasts at most one frame before being cleared.
    /// </summary>
    void Update() {
        if (isDirty) {
            ClearDirty();
        }
        if (VAEditor.Actived) {
            return;
        }
        if (UserInputUtility.GetUp() && !MouseIn) {
            SetGraphicAlpha(0);
        }
        if (UserInputUtility.DoubleClick && MouseIn) {
            manager.EnableSubtitleEdit();
        }
    }

    private void ClearDirty() {
        this.isDirty = false;
    }

    /// <summary>
    /// Shrinks the width by the screen space outside the viewport and its padding. For example, a
    /// screen 1920 wide, a display 1600 wide and padding of 20 + 20 give a span of 280 and
    /// sizeDelta.x = −290.
    /// </summary>
    void RecalculateXY() {
        var span = Screen.width - SceneViewPortController.DisplayWidth;

        var mainRect = FindObjectOfType<SceneMainRectToCamera>();
        if (mainRect == null) {
            return;
        }

        span -= mainRect.Padding.left + mainRect.Padding.right;

        print(SceneViewPortController.DisplayWidth);
        var size = Rect.sizeDelta;
        var pos = Rect.anchoredPosition;
        print(size);
        size.x = -span - 10;
        print(size);
        Rect.sizeDelta = size;
        Rect.anchoredPosition = pos;
        print(Rect.sizeDelta);
    }

    /// <summary>
    /// With height 60 in a parent 1080 high, y = 20 clamps to 30 (offset 0), y = 1070 clamps to
    /// 1050 (offset 1020), and y = 500 stores 470. The upper-limit branch falls through, and the
    /// last line writes the same value again.
    /// </summary>
    public override void OnDrag(PointerEventData eventData) {
        if (VAEditor.Actived)
            return;
        if (manager.blockAreaMove()) {
            return;
        }

        base.OnDrag(eventData);
        var pos = Rect.anchoredPosition;
        var size = Rect.sizeDelta;
        // Positions at a limit are clamped first; the offset then stores the bottom edge of the
        // resulting position.
        if (pos.y < size.y / 2f) {
            pos.y = size.y / 2;
            Rect.anchoredPosition = pos;
            offset = 0;
            return;
        }

        var t = Rect.parent as RectTransform;
        if (t) {
            if (pos.y > t.rect.height - size.y / 2f) {
                pos.y = t.rect.height - size.y / 2;
                offset = t.rect.height - size.y;
                Rect.anchoredPosition = pos;
            }
        }
        offset = pos.y - size.y / 2f;
    }

    public void OnPointerEnter(PointerEventData eventData) {
        if (VAEditor.Actived)
            return;
        SetGraphicAlpha(1);
        MouseIn = true;
    }

    void SetGraphicAlpha(float value) {
        var color = Graphic.color;
        color.a = value;
        this.Graphic.color = color;
    }
    /// <summary>
    /// Stays visible while dragging, so the handle does not vanish under the pointer mid-drag.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData) {
        MouseIn = false;
        if (eventData.dragging) {
            return;
        }
        SetGraphicAlpha(0);
    }

    internal void SetDirty() {
        this.isDirty = true;
    }
}
