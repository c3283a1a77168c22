/*
 * A timeline clip bound to one Subtitle paragraph. SetClip places and sizes its rectangle from the
 * paragraph's times and fits as much brace-stripped text as the width allows. End of editing, text
 * changes and clicks write back to the paragraph and resync the subtitle player and the playback
 * position, and Delete goes to the Timeline_Subtitle singleton.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using System.Text.RegularExpressions;


public class Timeline_SubtitleClip : TimelineEditorable_Clip, IRecyclable
{
    [SerializeField]
    Text pretxt;
    [SerializeField]
    Graphic Icon;
    /// <summary>
    /// Matches any brace-enclosed run such as {b}; SetClip removes these before display and names
    /// the object with what remains.
    /// </summary>
    public const string pattern = "({[^}]*})";
    public Subtitle ReferenceParagraph
    {
        get;
        private set;
    }


    public override ClipRange Clip { get { return ReferenceParagraph; } }
    internal void Refresh()
    {
        SetClip(ReferenceParagraph);
    }

    internal void SetClip(Subtitle clip)
    {
        ReferenceParagraph = clip;
        // Times are shifted by Player.Offset and turned into pixels by FixedRatio times TimeScale.
        // With offset 0, ratio 100 and scale 1, a clip from 2 s to 3.5 s sits at x 200 with a
        // width of 150.
        var start = clip.start + Player.Offset;
        var end = clip.end + Player.Offset;
        var duration = end - start;
        string txt = clip.content;

        name = txt = Regex.Replace(txt, pattern, string.Empty);
        float posX = (start) * Player.FixedRatio * Player.TimeScale;
        float width = duration * Player.FixedRatio * Player.TimeScale;

        RectTransform rect = transform as RectTransform;
        var pos = rect.anchoredPosition;
        pos.x = posX;
        rect.anchoredPosition = pos;
        var size = rect.sizeDelta;
        size.x = width;
        rect.sizeDelta = size;



        // Clips narrower than 20 px show only an ellipsis and no icon.
        if (width < 20)
        {
            Icon.gameObject.SetActive(false);
            pretxt.text = '…'.ToString();
            return;
        }



        TextGenerator generator = pretxt.cachedTextGenerator;

        var settings = pretxt.GetGenerationSettings(new Vector2(float.PositiveInfinity, 24));
        var preferWidthFull = generator.GetPreferredWidth(txt, settings);
        // Text that fits with 30 px to spare is shown whole, with the icon.
        if (preferWidthFull < rect.rect.width - 30)
        {
            pretxt.text = txt;
            Icon.gameObject.SetActive(true);
            return;
        }


        // When the text fits only within that last 30 px, its final three characters are replaced
        // by dots.
        if (preferWidthFull < rect.rect.width)
        {
            if (txt.Length > 3)
            {
                pretxt.text = txt.Substring(0, txt.Length - 3) + "...";
            }
            else
            {
                pretxt.text = txt;
            }
            Icon.gameObject.SetActive(true);
            return;
        }


        var acw = width - 30;
        if (acw <= 0)
        {
            Icon.gameObject.SetActive(false);
            pretxt.text = '…'.ToString();
            return;
        }
        // Keeps the share of characters that fits in the width minus 30. For example, 170 px free
        // for 20 characters measured at 340 px keeps 10, shown as 7 plus an ellipsis.
        int countSet = (int)(acw / preferWidthFull * txt.Length);

        if (countSet <= 3)
        {
            Icon.gameObject.SetActive(true);
            pretxt.text = '…'.ToString();
            return;
        }


        Icon.gameObject.SetActive(true);
        pretxt.text = txt.Substring(0, countSet - 3) + '…';

    }

    public override void EditorEndEdit()
    {
        print("timeline clc... ");
        float start = GetRectReferenceStart();
        float end = GetRectReferenceEnd();
        ReferenceParagraph.start = start;
        ReferenceParagraph.end = end;
        Refresh();
        SubtitlePlayer.singleton.OnSubtitleChange();
        Player.ManualSeek(Player.Time.time);
    }

    public override IProperty[] GetProperties()
    {
        return new IProperty[] {
            new GaldaNix_Text {
               Get = GetSubtitile,
               Set = SetSubtitle,
               FieldName = "编辑字幕",
            } };
    }



    private void SetSubtitle(string obj)
    {
        ReferenceParagraph.content = obj;
        SubtitlePlayer.GetInstance().Seek(Player.Time.time);
        Refresh();

    }

    private string GetSubtitile()
    {
        return ReferenceParagraph.content;
    }

    public override void OnDoubleClick()
    {
        SubtitleEditorWindow.I.Active();
        base.OnDoubleClick();
    }

    public override void OnPointerClick()
    {
        // Seeks to the clip's midpoint, so a clip from 4 s to 6 s seeks to 5 s.
        Player.Seek((Clip.start + Clip.end) * 0.5f);
        SubtitlePlayer.singleton.DrawProperties();
        base.OnPointerClick();
    }
    protected override void onClick()
    {
        base.onClick();
    }

    public override void Delete()
    {
        Timeline_Subtitle.singleton.Delete(this);
    }
}
