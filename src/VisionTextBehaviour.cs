/*
 * Defines the saved text settings, a text clip and the base text behaviour. TextClip gets a new
 * short ID and a 0-to-1 span. SetText stores the clip and runs onSetNewReferenceClip, which
 * refreshes the component and applies the clip layout. GetClip copies the layout, style and text
 * settings back. Subclasses supply Refresh and OnSaveTextBaseData.
 */
using LitJson;
using System;
using System.Linq;
using TMPro;
using Vision;
using static Vision.MovieDirector.Editor;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class VisionTextData
{
    public string Text;
    public float FontSize;

    /// <summary>
    /// Alignment is stored as the integer value of TextAlignmentOptions.
    /// </summary>
    public int Alignment = (int)TextAlignmentOptions.TopLeft;

    public string FontRefer;
    public string FontName;
    public int FontStyle;
    public string AlignmentString;

    public string Style;
}

public class TextClip : GraphicClip
{
    public VisionTextData ExtraData;

    public TextClip()
    {
        GUID = UidGenerator.GetShortId();
        ExtraData = new VisionTextData();
        start = 0;
        end = start + 1;
    }

    internal override string GetDisplayText()
    {
        if (string.IsNullOrEmpty(ExtraData.Text))
        {
            return "未输入文本";
        }
        else
        {
            // Long text is cut to its first 10 characters. A 15-character text shows its first 10.
            if (ExtraData.Text.Length > 10)
            {
                return ExtraData.Text.Substring(0, 10);
            }
            else
            {
                return ExtraData.Text;
            }
        }
    }

    public override string ToString()
    {
        var displayText = GetDisplayText();
        // Example: text "Hello world", start 0, end 1 gives "text_Hel,--0.00--1.00"; digits and
        // separator follow the current culture.
        return "text_" + displayText.Substring(0, Math.Min(3, displayText.Length)) + ",--" + start.ToString("F") + "--" + end.ToString("F");
    }
}

public class VisionTextBehaviour : VisionGraphicBehaviour
{
    public TextClip Data
    {
        get
        {
            return referenceClip as TextClip;
        }
    }

    public VisionTextData TextData
    {
        get
        {
            // With no clip yet, the subclass's OnSaveTextBaseData has to create one, or Data below
            // is null.
            if (referenceClip == null)
            {
                UpdateSaveData();
            }

            return Data.ExtraData;
        }
    }

    protected override void Start()
    {
        // Only when the root has no Graphic: children stop taking raycasts and the root gets a
        // fully transparent Image that acts as the single hit area.
        if (!GetComponent<Graphic>())
        {
            foreach (var txt in GetComponentsInChildren<Graphic>())
            {
                txt.raycastTarget = false;
            }

            //text block
            var ic = (Graphic)VisionHelper.RawComponent<Image>(this);
            ic.color = new Color(1, 1, 1, 0);
            ic.raycastTarget = true;
        }
    }
    internal void SetText(TextClip dat)
    {
        referenceClip = dat;

        onSetNewReferenceClip();
    }

    protected virtual void onSetNewReferenceClip()
    {
        // Refresh runs both before and after the layout is applied.
        Refresh();
        Data.data.AsignTo(Rect);
        SyncPositionDataFromClip();

        Refresh();
    }

    protected virtual void Refresh()
    {
    }

    protected virtual string GetTextStyleObject()
    {
        return Data.ExtraData.Style;
    }

    internal TextClip GetClip()
    {
        // Layout first, then style, then text data. In the TMPro subclass the last step replaces
        // Style with the current material's JSON.
        Data.data.AsignWith(Rect);

        Data.ExtraData.Style = GetTextStyleObject();

        OnSaveTextBaseData();

        return Data;
    }

    public override void UpdateSaveData()
    {
        // Text settings are saved before the layout copy in the base method.
        OnSaveTextBaseData();
        base.UpdateSaveData();
    }

    protected virtual void OnSaveTextBaseData()
    {
        TalbevikDebug.NotImplementedException();
    }
}
