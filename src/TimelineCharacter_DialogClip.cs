/*
 * Editable view of one dialog clip. Its properties panel offers text, colours, offset, size and
 * presets, each wired to getters and setters on the referenced CharacterDialogContent. Opening the
 * panel moves the playhead into the clip, and Update closes the panel again once the playhead
 * leaves the clip while the panel still shows it. Every setter ends in onValueWasSet, which
 * refreshes the matching on-screen dialog, re-seeks the character and bumps the content version.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Vision;

public class TimelineCharacter_DialogClip : TimelineCharacter_Clip<CharacterDialogContent>
{
    Text txtComponent;
    bool isActivingPropertiespanel =false;
    IProperty txtProperty;
    IProperty offsetProperty;
    IProperty dialogScale;
    IProperty txtColor;
    IProperty backgroundColor;
    /// <summary>
    /// The size slider runs from 0 to 20, and SetDialogScale maps it onto a local scale from 0.1 to
    /// 10.
    /// </summary>
    static readonly RangeF DialogSizeRange = new RangeF() { Min = 0, Max = 20 };
    CharacterBehaviour Role => parent?.Ctrl;
    /// <summary>
    /// Combines ObjectID and TimelineID so the open panel can be matched to this clip in
    /// CanClosePropertiesPanel.
    /// </summary>
    public override string PannelIdentity => string.Format("_dialog_{0}_{1}", Reference.ObjectID, Reference.TimelineID);

    protected override void Update()
    {
        base.Update();
        if(isActivingPropertiespanel)
        {
            // The flag is cleared after closing, so the panel is closed once per opening.
            if(CanClosePropertiesPanel())
            {
                VAEditor.Editor.GetMainDynamicPropertiesPanel().SetOn(null);
                isActivingPropertiespanel = false;
                
            }
        }
    }
    /// <summary>
    /// 播放时间不在区间内 && 属性面板仍显示本片段
    /// </summary>
    /// <returns></returns>
    private bool CanClosePropertiesPanel()
    {
        return !Reference.PointIn(Player.Time.time) && string.Equals(DynamicPropertiesDrawer.LastActiveIdentity ,PannelIdentity);
    }

    public override void Delete()
    {
        parent.Delete(this);
    }

    internal override void UpdateGUI()
    {
        base.UpdateGUI();
        if(!txtComponent)
            txtComponent = GetComponentInChildren<Text>();
        txtComponent.text = Reference.text;
    }

    public override void EditorEndEdit()
    {
        float start = GetRectReferenceStart();
        float end = GetRectReferenceEnd();
        // Old times are read before the update and are not used afterwards.
        float oldStart = Reference.start;
        float oldEnd = Reference.end;
        CharacterMotivateHelper.UpdateNewTime(Reference, start, end);
        parent.SetDirty();
    }

    public override void Recycle()
    {
        base.Recycle();
    }

    public override IProperty[] GetProperties()
    {
        // This must run before the properties are returned. If the playhead were left outside the
        // clip, the next Update would close the panel straight away.
        markPropertiesPanelWillShowOn();
        CheckProperties();
        return new IProperty[]
        {
            txtProperty ,
            txtColor,
            offsetProperty,
            backgroundColor,
            dialogScale,
            new GaldaNix_DialogPresets(this.parent.Ctrl ,this.Reference)       };
    }

    private void markPropertiesPanelWillShowOn()
    {

        isActivingPropertiespanel = true;
        if(!Reference.PointIn(Player.Time.time))
        Player.Seek((Reference.start+Reference.end)/2);
        parent.Ctrl.Canvas.HeadTrace.SetDialogSelectState(true);
    }

    private void CheckProperties()
    {
        // All five properties are created together, so checking one is enough to tell whether they
        // have been built.
        if (txtProperty != null)
            return;
       

        txtProperty = new GaldaNix_Text { Get = GetFieldText, Set = SetFieldText, FieldName = "请输入对话内容" };
        // The properties are built once and reused for every later panel opening.
        offsetProperty = new GaldaNix_Vector3 { Get = GetOffsetVector2, Set = SetOffsetVector2, FieldName = "偏移量" ,DragSensortive =1};
        dialogScale = new GaldaNix_Range(GetDialogScale, SetDialogScale, DialogSizeRange.Min, DialogSizeRange.Max) { FieldName = "大小" };
        txtColor= new GaldaNix_Color {
            Get = GetTxtColor,
            Set = SetTxtColor,
            FieldName = "字体颜色"
        };
        backgroundColor = new GaldaNix_Color
        {
            Get = GetDialogColor,
            Set = SetDialogColor,
            FieldName = "对话框背景"
        };

       
    }
    protected override void onClick()
    {
        Player.Seek((refernece.start + refernece.end) * .5f);
        base.onClick();
    }
    private void SetDialogColor(Color obj)
    {
        Reference.data.dialogColor = obj;
        onValueWasSet();
    }

    private void SetTxtColor(Color obj)
    {
        Reference.data.fontColor = obj;
        onValueWasSet();
    }

    private void SetDialogScale(float v)
    {
        float scale = 1;
        // The upper half of the slider is linear: v=10 gives scale 1 and v=20 gives scale 10. The
        // lower half is also linear: v=0 gives 0.1 and v=5 gives 0.55.
        if (v >= 10)
            scale = (v - 10) * (9f)/10 + 1;
        else
            scale = v * 9f / 100 + 0.1f;
        Reference.data.dialogLocalScale = scale;
        onValueWasSet();
    }

    private float GetDialogScale()
    {
        float sc = Reference.data.dialogLocalScale;
        // This inverts SetDialogScale. For example, scale 10 gives 20 and scale 0.55 gives 5.
        // Scales below 0.1 are clamped, so the result is never below 0.
        if (sc >= 1)
            return (sc - 1) * (10f / 9f) + 10;
        else
        {
            if (sc < 0.1)
                sc = 0.1f;
            return (sc - 0.1f) * (100f/9f);
        }
        
    }

    private void SetOffsetVector2( Vector3 val)
    {
        Reference.data.offset = val;
        onValueWasSet();
    }


    private void SetFieldText(string obj)
    {
        // Relies on UpdateGUI having already cached txtComponent.
        txtComponent.text = obj;
        Reference.text = obj;
        onValueWasSet();
    }
    void onValueWasSet()
    {
        // Re-seeking the character at the current time reapplies the changed data to what is
        // shown. The version counter is raised after each change.
        Role.Canvas.HeadTrace.findMatchedDialog(Reference).Refresh();
        parent.Ctrl.Seek( Player.Time.time);
        Reference.version++;
    }

    private Color GetDialogColor()
    {
        return Reference.data.dialogColor;
    }

    private Color GetTxtColor()
    {
        return Reference.data.fontColor;
    }

    private Vector3 GetOffsetVector2()
    {
        return Reference.data.offset;
    }

    private string GetFieldText()
    {
        return Reference.text;
    }
}
