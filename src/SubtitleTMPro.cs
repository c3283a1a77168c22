/*
 * TextMeshPro subtitle display. INIT wires the child input and text together and keeps the input
 * disabled, SetParagraph shows a subtitle's content, and submitting writes the text back.
 * Submitted text updates the active subtitle or creates one at the current time, and
 * SubtitlePlayer then saves. A double-click blocks the object and opens the field, and a later
 * click cancels selection and closes it.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using UnityEngine.Rendering;

public class SubtitleTMPro : SubtitleSampleObject {

    [SerializeField]
    TMP_InputField input;

    public VisionTextBehaviourTMProStyleControl StyleControl;

    /// <summary>
    /// Relies on the input and text objects built by CreateSrtChild. The text is inset 10 units at
    /// the sides and 2 at top and bottom and aligned bottom-left.
    /// </summary>
    internal override void INIT() {
        input = GetComponentInChildren<TMP_InputField>();
        var txt = transform.GetComponentInChildren<TextMeshProUGUI>();
        txt.alignment = TextAlignmentOptions.BottomLeft;
        input.textComponent = txt;
        input.transition = Selectable.Transition.None;
        Rect.anchorMax = Vector2.one;
        Rect.anchorMin = Vector2.zero;
        Rect.offsetMax = Rect.offsetMin = Vector2.zero;

        var inrect = txt.transform as RectTransform;
        inrect.anchorMax = Vector2.one;
        inrect.anchorMin = Vector2.zero;
        inrect.offsetMin = new Vector2(10, 2);
        inrect.offsetMax = new Vector2(-10, -2);

        if (!input) {
            input = GetComponentInChildren<TMP_InputField>();
        }

        // The input stays disabled so the text cannot be typed into until SetInputField(true).
        input.enabled = false;
        input.onSubmit.AddListener(TrySubmitText);

        InitSetting();
    }

    public TMP_Text GetTxtComponent() {
        return input.textComponent;
    }

    void TrySubmitText(string arg0) {
        TrySubmitText();
    }

    public override void SetParagraph(Subtitle lines) {
        base.SetParagraph(lines);
        UpdateDisplayText();
    }

    /// <summary>
    /// A null subtitle, such as a gap between subtitles, clears the field.
    /// </summary>
    void UpdateDisplayText() {
        if (ActiveSubtitle == null) {
            input.text = string.Empty;
            return;
        }
        var content = ActiveSubtitle.content;
        input.text = content;
    }

    /// <summary>
    /// Both branches end with OnSubtitleChange, so an emptied text is removed at the next Flush.
    /// </summary>
    void TrySubmitText() {
        if (ActiveSubtitle == null) {//字幕在空处修改时要造子。
            SubtitlePlayer.GetInstance().SetString(input.text);
        } else {
            ActiveSubtitle.content = input.text;
            UpdateDisplayText();
        }
        SubtitlePlayer.singleton.OnSubtitleChange();
    }

    /// <summary>
    /// 修改字幕字体设置的时候触发。
    /// </summary>
    internal void SetFontAsset(Font font, ResourceContentFontPreset preset) {
        // The atlas textures are read before the material is replaced and assigned back
        // afterwards, with the first one set as the main texture and atlas. The same asset then
        // goes to both the text component and the input.
        TMP_FontAsset asset = TMP_FontAsset.CreateFontAsset(font);
        var tex = asset.atlasTextures;
        asset.material.shader = preset.originMaterial.shader;
        asset.material.CopyPropertiesFromMaterial(preset.originMaterial);
        asset.material.shaderKeywords = preset.originMaterial.shaderKeywords;
        asset.atlasTextures = tex;
        asset.material.mainTexture = asset.atlas = tex[0];
        this.input.textComponent.font = this.input.fontAsset = asset;
    }

    /// <summary>
    /// Falls back to the built-in font from Resources, then applies the saved TMPro style from the
    /// subtitle settings when there is one.
    /// </summary>
    void InitSetting() {
        var obj = Resources.Load("Fonts/System/NotoSansCJKsc-Regular SDF");
        if (obj) {
            GetTxtComponent().font = obj as TMP_FontAsset;
        } else {
            TalbevikDebug.LogEditor("Load NOT Builtin font", TalbevikDebugLogType.Error_1);
        }
        StyleControl = VisionHelper.RawComponent<VisionTextBehaviourTMProStyleControl>(this);
        var p = Vision.MovieDirector.Editor.cache.GetOrCreate<VisionFileSrtSetting>()?.TMProStyle;

        if (p != null) {
            StyleControl.AsignNew(p);
        } else {
            TalbevikDebug.LogEditor("NOT FONT FILE HERE ", TalbevikDebugLogType.Error_1);
        }
    }

    /// <summary>
    /// While selected, any click deselects this object and closes the field.
    /// </summary>
    void Update() {
        if (IsSelected) {
            if (UserInputUtility.Click) {
                Vision.MovieDirector.Selection.CancelSelect(this);
                SetInputField(false);
            }
        }
    }

    /// <summary>
    /// Clicks are ignored while the field is active. A blocked object set by a double-click is
    /// unblocked and deselected, and otherwise it is selected.
    /// </summary>
    protected override void OnClick() {
        if (input.IsActive()) {
            return;
        }

        if (IsBlocked) {
            IsBlocked = false;
            Vision.MovieDirector.Selection.CancelSelect(this);
            SetInputField(false);
        } else {
            Vision.MovieDirector.Selection.Select(this);
        }
        Debug.Log(Vision.MovieDirector.Selection.IsSelected(this) ? "selected." :"deselected");
    }

    protected override void OnDoubleClick() {
        IsBlocked = true;
        SetInputField(true);
    }

    /// <summary>
    /// The caret uses the RGB inverse of the text colour, so white text (1,1,1) gives a black caret
    /// and a black selection at 0.65 alpha.
    /// </summary>
    void SetInputField(bool value) {
        Debug.Log(name + " was actived " + value);
        input.enabled = value;
        if (value) {

            input.ActivateInputField();
        } else {
            input.DeactivateInputField(true);
        }
        if (value) {
            var c = input.textComponent.color;
            input.caretColor = new Color(1 - c.r, 1 - c.g, 1 - c.b);
            input.selectionColor = new Color(1 - c.r, 1 - c.g, 1 - c.b, 0.65f);
        }
    }

    internal override void EnableEdit() {
        OnDoubleClick();
    }
}
