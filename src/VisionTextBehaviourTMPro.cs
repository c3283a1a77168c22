/*
 * TextMeshPro text graphic. It loads the font named by the clip's stored reference, applies a
 * style from either JSON or a preset hash, and saves the text, font, alignment and material style
 * back into the clip. Its three property editors are built in Start and added to the base
 * properties. The style control component is created on first use.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Vision;
using static Vision.MovieDirector.Editor;
using UnityEngine;
using UnityEngine.UI;
using TalbevikCor.Unity.Common;

public class VisionTextBehaviourTMPro : VisionTextBehaviour
{
    [SerializeField]
    TMP_Text txtComponent;

    public TMP_Text TextComponent { get { return txtComponent; } }

    GaldaNix_Text txt;
    GaldaNix_TextInfo info;
    GaldaNix_TextDetail detail;

    VisionTextBehaviourTMProStyleControl _styleCtrl;
    /// <summary>
    /// Created or fetched on first access and given the same TMP_Text.
    /// </summary>
    private VisionTextBehaviourTMProStyleControl styleCtrl { get { if (!_styleCtrl) { _styleCtrl = gameObject.RawComponent<VisionTextBehaviourTMProStyleControl>(); _styleCtrl.txtComponent = txtComponent; } return _styleCtrl; } }

    protected override void Start()
    {
        base.Start();
        // GetProperties adds txt, info and detail, so it relies on this having run.
        InitProperties();
    }

    void InitProperties()
    {
        if (txt == null)
        {
            txt = new GaldaNix_Text(txtComponent) { FieldName = "文本" };
        }

        if (info == null)
        {
            info = new GaldaNix_TextInfo(txtComponent) { FieldName = "字体" };
            // Changing the font applies the style to the new font again.
            info.OnValueChanged = onSetNewFont;
        }

        if (detail == null)
        {
            detail = new GaldaNix_TextDetail(styleCtrl) { FieldName = "文本细节" };
        }
    }

    private void onSetNewFont()
    {
        styleCtrl.Refresh();
    }

    protected override void Refresh()
    {
        txtComponent.text = TextData.Text;
        // The size is truncated, so 18.7 becomes 18.
        txtComponent.fontSize = (int)TextData.FontSize;

        txtComponent.fontStyle = (FontStyles)TextData.FontStyle;
        txtComponent.alignment = (TextAlignmentOptions)TextData.Alignment;

    }

    protected override void onSetNewReferenceClip()
    {
        var tdata = Data.ExtraData;
        var fontrefer = tdata.FontRefer;

        // The font and style are set before base.onSetNewReferenceClip, so its Refresh calls write
        // into the new font.
        txtComponent.font = VisionFontCenter.CreateFontByMd5(fontrefer);

        txtComponent.font.name = tdata.FontName;
        HandleStyleObject(Data.ExtraData.Style);

        base.onSetNewReferenceClip();
    }

    /// <summary>
    /// Empty style throws. Text starting with "{" is read as style JSON, and any other text is
    /// treated as a preset hash.
    /// </summary>
    protected void HandleStyleObject(object obj)
    {
        var txt = (string)obj;
        if (string.IsNullOrEmpty(txt))
        {
            throw new System.Exception("txt style cannot be null");
        }
        if (txt.StartsWith("{"))
        {
            var stylestr = JsonMapper.ToObject<VisionTextStyleData>(txt);
            styleCtrl.AsignNew(stylestr);
        }
        else
        {
            LoadDefaultMatStyleByHash(txt);
        }
    }

    void LoadDefaultMatStyleByHash(string txt)
    {
        string styleHash = txt;
        if (string.IsNullOrEmpty(styleHash))
        {
            throw new System.Exception("Style hash is null");
        }
        // Linear search compares FileSHA1 by ordinal equality and applies the first match. With no
        // match it logs the query and the preset count and leaves the style unchanged.
        var styles = Resource.repo.GetFontPresets();
        for (int i = 0; i < styles.Length; i++)
        {
            var preset = styles[i];
            if (string.Equals(styleHash, preset.FileSHA1))
            {
                styleCtrl.SetPreset(preset);
                return;
            }
        }
        Debug.LogError(string.Format("Style NOT FOUND '{0}' from {1}'s", txt, styles.Length));
    }

    protected override void OnSaveTextBaseData()
    {
        // Data is an 'as' cast, so a missing clip or a clip of another type is replaced with a new
        // TextClip.
        if (Data == null)
        {
            referenceClip = new TextClip();
        }

        TextData.Text = txtComponent.text;
        TextData.FontSize = txtComponent.fontSize;
        // The font is saved as a reference derived from its source file, which CreateFontByMd5
        // reads when the clip is loaded.
        string assetFontPath = VisionFontCenter.GetFontRefer(txtComponent.font.sourceFontFile);
        TextData.FontRefer = AssetDatabase.CurrentScene.CheckMD5ForFile(assetFontPath);
        TextData.FontName = txtComponent.font.name;

        TextData.FontStyle = (int)txtComponent.fontStyle;

        TextData.Alignment = (int)txtComponent.alignment;
        // The enum name is saved next to the integer.
        TextData.AlignmentString = txtComponent.alignment.ToString();


        var matstyle = new VisionTextStyleData(txtComponent.fontMaterial);
        // Saved as JSON, so a reload takes the JSON branch of HandleStyleObject.
        TextData.Style = VisionHelper.ToJson(matstyle);
    }

    public override void OnDoubleClicked()
    {
        VAEditor2D.singleton.TextEditor.Edit(txtComponent, Rect);
    }

    public override IProperty[] GetProperties()
    {
        var o = base.GetProperties();
        var l = new List<IProperty>();
        l.AddRange(o);
        l.Add(this.txt);
        l.Add(this.info);
        l.Add(detail);
        return l.ToArray();
    }
}
