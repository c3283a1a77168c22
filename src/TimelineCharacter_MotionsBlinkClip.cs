/*
 * Draws two kinds of clip view for the blink row. The blink clip cannot be resized, positions
 * itself from its reference's start time and offers delete on right click. The emotion clip shows
 * an icon and colour named after its emotion. Its menu adds a blink at the pointer, deletes the
 * clip or switches its emotion. Both look up their TimelineCharacter_MotionsBlink row on their
 * first right click and send deletes and additions through it.
 */
using System;
using System.Collections.Generic;
using TalbevikCor.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vision.MovieDirector.Role.AI;

/// <summary>
/// 眨眼
/// </summary>
public class TimelineCharacter_MotionsBlinkClip : TimelineCharacter_Clip
{
    private TimelineCharacter_MotionsBlink parent_emotion;

    public override bool CanResize => false;

    internal override void UpdateGUI()
    {
        var st = refernece.start;
        var rp = Rect.anchoredPosition;
        // Converts start time to pixels: start 2, offset 1 and scale 50 give x = 150.
        rp.x = (st + Player.Offset) * Player.TimeFiexScale;
        Rect.anchoredPosition = rp;
    }

    protected override void onHoveredRightClick()
    {
        if (!parent_emotion)
        {
            // The parent row is cached here, and deleteThisClip uses it, so the menu must open
            // before any delete.
            parent_emotion = GetComponentInParent<TimelineCharacter_MotionsBlink>();
        }

        VisionPopupMenu.DrawMenu(new popupmenudata[]{
            new popupmenudata(){
                txt="删除",
                action=deleteThisClip,
                sprite=Global.Data.GetSpriteByName("_ui_menu_delete")
            }
        },true);
    }
    private void deleteThisClip()
    {
        parent_emotion.Delete(this);
    }
}
public class TimelineCharacter_MotionsBlinkEmotionClip : TimelineCharacter_Clip<CharacterEmotion>
{
    private TimelineCharacter_MotionsBlink parent_emotion;

    [SerializeField]
    private Image icon;
    protected override void onSetReference()
    {
        // Sprite and colour names are built from the emotion name; a missing sprite falls back to
        // "_emoji_err".
        string emoject = Reference.emotion;
        var emojiname = "_emoji_" + emoject;
        var clrname = "_color_" + emoject;
        var sp = Global.Data.GetSpriteByName(emojiname);
        if (!sp)
        {
            sp = Global.Data.GetSpriteByName("_emoji_err");
        }
        icon.sprite = sp;

        var colorProfile = Global.Data.GetNamedAssets<ColorProfile>("_cpf_01");
        SetColor(colorProfile[clrname]);
    }

    protected override void onHoveredRightClick()
    {
        if (!parent_emotion)
        {
            parent_emotion = GetComponentInParent<TimelineCharacter_MotionsBlink>();
        }
        var emos = parent_emotion.Behaviour.FaceEmotions;
        List<popupmenudata> popupmenus = new List<popupmenudata>();
        popupmenus.Add(new popupmenudata()
        {
            txt="开始:"+Reference.start.ToString("F")+"S",
             disabled=true
        });
        // Converts pointer x to time after subtracting a fixed 134 px, using Pixel2Time and the
        // scroll offset.
        var a = (UserInputUtility.MousePosition.x - 134f);
        var time = a * Player.Pixel2Time - Player.Offset;
        popupmenus.Add(new popupmenudata()
        {
            txt="眨眼",
            action=createBlinkOrderAt(time)
        });
        popupmenus.Add(new popupmenudata()
        {
            txt="删除",
            action=deleteThisClip,
            sprite=Global.Data.GetSpriteByName("_ui_menu_delete")
        });
        popupmenus.Add(new popupmenudata()
        {
            txt="--更换表情--"
        });
        if (emos != null)
        {
            foreach (var item in emos)

            {
                // The current emotion gets a check mark; every other emotion is labelled as a
                // change.
                var isThisEmotion=string.Equals(item.name,Reference.emotion);
                popupmenus.Add(new popupmenudata()
                {
                    txt=(isThisEmotion?"":"改为-")+item.displayName,
                    action=ChangeEmotionOrder(item.name),
                    sprite=isThisEmotion?Global.Data.GetSpriteByName("_ui_check_mark"):null
                });
            }
        }

        VisionPopupMenu.DrawMenu(popupmenus.ToArray(), true);

    }

    private void deleteThisClip()
    {
        parent_emotion.Delete(this);
    }

    private Action createBlinkOrderAt(float representTime)
    {
        // The time is captured when the menu opens, not when the item is clicked.
        float time = representTime;
        return () =>
        {
            parent_emotion.AddBlinkAt(time);
        };
    }

    private Action ChangeEmotionOrder(string emo)
    {
        return () =>
        {
            // Changes the emotion in place and reapplies icon and colour to this view only.
            Reference.emotion = emo;
            onSetReference();
        };
    }
}
