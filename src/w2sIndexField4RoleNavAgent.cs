/*
 * Screen-space UGUI label that follows one w2sRoleNavPointAgent, shows its index text and turns a
 * short press into selecting that agent for editing. Update(source) binds the agent and places the
 * label once. The per-frame Update then keeps re-projecting it, and raises m_MarkAsClear once the
 * agent is gone; Enable clears that flag again. Screen positions are shifted by offsets built from
 * the panel sizes, and one static lastActived shared by every label lets only one of them show the
 * hover colour at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TalbevikCor.Unity;
using System;
using UnityEngine.Events;

public class w2sIndexField4RoleNavAgent : w2sIndexFieldUGUI, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler {

    private w2sRoleNavPointAgent referenceAgent;
    [SerializeField]
    private Text indexLabel;
    private float offsetx;
    private float offsety;

    protected override void Start() {
        base.Start();
        // Zero anchors put the anchor at the parent's bottom-left corner, which is the origin the
        // offsets are measured against.
        Rect.anchorMax = Rect.anchorMin = Vector2.zero;
        // Until this delayed callback runs, offsetx and offsety stay 0, so anchored positions are
        // raw screen coordinates.
        CoroutineHelper.DoInLater(() => {
            FindObjectOfType<SceneMainRectToCamera>().OnResolutionChanged.AddListener(programResolutionChanged);
            UpdateSpacing();
        }, 0.25f);
        exitGraphic();
    }

    private void programResolutionChanged(int arg0, int arg1) {
        UpdateSpacing();
    }

    private void UpdateSpacing() {
        RectTransform rect = Rect.parent as RectTransform;
        Vector2 resolution = rect.rect.size;

        var offsetxl = Global.Param.Get<float>("left_panel_width");
        var offsetxr = Global.Param.Get<float>("right_panel_width");
        var offsetyt = Global.Param.Get<float>("top_panel_height");
        var offsetyb = Global.Param.Get<float>("bottom_panel_height");

        // Centres the parent rect in the screen space left between the panels and finds its
        // bottom-left corner in pixels. Example: screen width 1920, left panel 200, right panel
        // 300 and parent width 1200 give (1920 - 500 - 1200) / 2 = 110, plus 200 = 310.
        offsetx = Screen.width - offsetxl - offsetxr - resolution.x;
        offsetx /= 2.0f;

        offsety = Screen.height - offsetyt - offsetyb - resolution.y;
        offsety /= 2.0f;

        offsetx += offsetxl;
        offsety += offsetyb;
    }

    protected override void Update() {
        if (isTargetExist()) {
            UpdateAnchorPosition();
        } else {
            m_MarkAsClear = true;
        }
    }

    public override void Enable() {
        base.Enable();
        m_MarkAsClear = false;
    }

    private bool isTargetExist() {
        try {
            // Unity's bool test counts a destroyed agent as missing; reading its gameObject would
            // throw MissingReferenceException, which the catch below does not take.
            if (!referenceAgent) {
                return false;
            }
            return true;
        } catch (NullReferenceException) {
            return false;
        }
    }

    public override void Update(Iw2sWorldObject source) {
        // The source is taken as a w2sRoleNavPointAgent, and both the label text and this object's
        // name take the agent's name.
        referenceAgent = source as w2sRoleNavPointAgent;
        name = indexLabel.text = referenceAgent.GetIndexStringOfAgent();
        type = source.type;
        UpdateAnchorPosition();
    }

    private void UpdateAnchorPosition() {
        // GetScreenRelativePosition also refreshes visible, so the check below must come after
        // this call; an agent behind the camera is hidden by zero scale.
        Vector2 posi = referenceAgent.GetScreenRelativePosition();
        Rect.anchorMax = Rect.anchorMin = Vector2.zero;
        Rect.anchoredPosition = rScreenPosition2ScaledScreenPosition(posi);
        if (referenceAgent.visible) {
            transform.localScale = Vector3.one;
        } else {
            transform.localScale = Vector3.zero;
        }
    }

    public override bool markAsClear() {
        return m_MarkAsClear;
    }

    public override void Disable() {
        referenceAgent = null;
        base.Disable();
    }

    private Vector2 rScreenPosition2ScaledScreenPosition(Vector2 posi) {
        posi.x -= offsetx;
        posi.y -= offsety;
        return posi;
    }

    private static w2sIndexField4RoleNavAgent lastActived = null;

    private void onPointerClick() {
        referenceAgent.MarkAsEdit();
    }

    volatile bool isHold = false;
    private static float clickTimeSpacing = 0.5f;
    private float downTime;

    [SerializeField]
    private ColorBlock3State Colors = new ColorBlock3State() {
        Normal = Color.white,
        Enter = Color.blue * 0.75F,
        Hold = Color.blue,
    };
    [SerializeField]
    private Color textSourceColor = Color.grey;

    [SerializeField]
    private Graphic[] ringGraphics = null;

    private void SetColor(Color value) {
        if (ringGraphics != null) {
            for (int i = 0; i < ringGraphics.Length; ++i) {
                ringGraphics[i].color = value;
            }
        }
    }

    private void enterGraphic() {
        // While the label is pressed, hover changes leave the Hold colour in place.
        if (isHold) {
            return;
        }
        SetColor(Colors.Enter);
    }

    private void exitGraphic() {
        if (isHold) {
            return;
        }
        SetColor(Colors.Normal);
    }

    public void OnPointerDown(PointerEventData eventData) {
        SetColor(Colors.Hold);
        isHold = true;
        downTime = Time.time;
        indexLabel.color = Colors.Hold;
    }

    public void OnPointerEnter(PointerEventData eventData) {
        // Resets the label that was hovered before, so the hover colour moves from one label to
        // the next.
        lastActived?.exitGraphic();
        lastActived = this;
        lastActived.enterGraphic();
    }

    public void OnPointerExit(PointerEventData eventData) {
        if (lastActived == this) {
            exitGraphic();
            lastActived = null;
        }
    }

    public void OnPointerUp(PointerEventData eventData) {
        indexLabel.color = textSourceColor;
        if (lastActived == this) {
            SetColor(Colors.Enter);
        } else {
            SetColor(Colors.Normal);
        }
        isHold = false;
        // Counts as a click only if released within clickTimeSpacing of the press. Down at 10.0
        // and up at 10.4 gives 9.9 < 10.0, a click; up at 10.6 gives 10.1, not a click.
        if (Time.time - clickTimeSpacing < downTime) {
            downTime = 0;
            onPointerClick();
        }
    }

}
