/*
 * Draws a timeline row for a character's blink clips together with emotion markers. Blink clips
 * come through the base row's GetSource. Emotion markers use a second pool, ds2, built from
 * prefab_emo, and RedrawEmotions rebuilds them from the emotion behaviour's list by recycling
 * views for removed emotions and creating views for new ones. The add button and right clicks open
 * a popup that inserts a blink or an emotion at the represent time. The auto-blink toggle acts as
 * a one-shot button.
 */
using System;
using System.Collections.Generic;
using TalbevikCor.Unity;
using Evravel.Data.Character;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vision.MovieDirector.Role.AI;

/// <summary>
/// 动作
/// </summary>
public class TimelineCharacter_MotionsBlink : TimelineCharacter<CharacterBlink>
{


    /// <summary>
    /// Fetched on the first Redraw only; later Redraws with another controller keep the first
    /// behaviour.
    /// </summary>
    CharacterEmotionBehaviour behaviour;


    private TimelineCharacter_.DataStruct ds2 = new TimelineCharacter_.DataStruct();

    private List<CharacterEmotion> needsToDrawList = new List<CharacterEmotion>();

    [SerializeField]
    private TimelineCharacter_MotionsBlinkEmotionClip prefab_emo;

    [SerializeField]
    private Toggle autoBlink;
    public CharacterEmotionBehaviour Behaviour => behaviour;

    protected override void Start()
    {
        base.Start();
        // The emotion prefab is only a template for ds2, so it is hidden.
        prefab_emo.gameObject.SetActive(false);

        SetAddButtonVisible(false);
        autoBlink.isOn = false;
        autoBlink.onValueChanged.AddListener(AutoBlinkEventChanged);
    }

    protected override List<CharacterBlink> GetSource()
    {
        return ctrl.Get<CharacterBlink>();
    }

    internal override void Redraw(CharacterBehaviour ctrl)
    {
        if (!behaviour)
        {
            behaviour = ctrl.GetModule<CharacterBlink>() as CharacterEmotionBehaviour;
        }
        RedrawEmotions();
        base.Redraw(ctrl);
    }

    private void AutoBlinkEventChanged(bool arg0)
    {
        if (arg0)
        {
            // Resetting the toggle fires the handler again with false, which does nothing, so each
            // click adds auto blinks exactly once.
            autoBlink.isOn=false;
            behaviour?.AddAutoBlink();
            base.Redraw(ctrl);
        }
    }

    private void RedrawEmotions()
    {
        // The pool gets its prefab on the first call, because ds2 is created in a field
        // initializer before serialized fields are usable.
        if (ds2.prefab == null)
        {
            ds2.prefab = prefab_emo;
        }
        CalculateNeedToDraw();
        UpdateAlreadyDisplayAndDoRecycle();
        foreach (var item in needsToDrawList)
        {
            Draw(item);
        }
        foreach (var item in ds2.alreadyDisplay)
        {
            item.UpdateGUI();
        }

        needsToDrawList.Clear();
    }
    private void Draw(CharacterEmotion item)
    {
        TimelineCharacter_Clip clip = ds2.GetT();
        ds2.alreadyDisplay.Add(clip);
        clip.Prepare();
        clip.SetReference(item);
    }

    private void UpdateAlreadyDisplayAndDoRecycle()
    {
        // Views whose emotion is gone go back to the pool; emotions that already have a view are
        // then dropped from needsToDrawList, so Draw creates only the missing ones.
        List<TimelineCharacter_Clip> recycleList = ds2.alreadyDisplay.FindAll(item => !needsToDrawList.Contains(item.Clip as CharacterEmotion));
        foreach (var item in recycleList)
        {
            item.Recycle();
            ds2.freeToUse.Push(item);
            ds2.alreadyDisplay.Remove(item);
        }
        var ee = ds2.alreadyDisplay.ConvertAll(item => item.Clip as CharacterEmotion);
        needsToDrawList.RemoveAll(ee.Contains);

    }
    private void CalculateNeedToDraw()
    {
        needsToDrawList.Clear();
        // Every emotion is drawn, whatever the visible time range.
        needsToDrawList.AddRange(behaviour.emotions);
    }

    protected override void AddButtonClick()
    {
        SetRepresentTime(Player.PointerXRepresenTime);
        VisionPopupMenu.DrawMenu(new popupmenudata[]{
            new popupmenudata(){
                txt="开始:"+ GetRepresentTime().ToString("F")+"S",
                disabled=true
            },
            new popupmenudata(){
                txt="眨眼",
                action=createBlinkOrder
            },
            new popupmenudata(){
                txt="指定情绪",
                action=showEmotionMenu
            }
        },true);
    }

    internal void Delete(TimelineCharacter_MotionsBlinkClip clip)
    {
        GetSource().Remove(clip.Clip as CharacterBlink);
        Redraw(ctrl);
    }

    internal void Delete(TimelineCharacter_MotionsBlinkEmotionClip clip)
    {
        behaviour.emotions.Remove(clip.Reference);
        behaviour.SetDirtyEmotion();
        RedrawEmotions();
    }

    private void showEmotionMenu()
    {
        // The menu is built after a 0.15 s delay, so FaceEmotions and the represent time are read
        // when the delayed action runs.
        CoroutineHelper.DoInLater(() =>
        {
            var dats = behaviour.FaceEmotions;
            List<popupmenudata> list = new List<popupmenudata>();
            list.Add(new popupmenudata()
            {
                txt = "开始:" + GetRepresentTime().ToString("F") + "S",
                disabled = true
            });
            // A null or empty emotion list shows a separator and a notice instead of choices.
            if (dats == null || dats.Length == 0)
            {
                list.Add(new popupmenudata()
                {
                    txt = "---------------"
                });
                list.Add(new popupmenudata()
                {
                    txt = "无法加载情绪说明"
                });
            }
            else
            {
                foreach (var item in dats)
                {
                    list.Add(new popupmenudata()
                    {
                        txt = item.displayName,
                        action = createEmotionOrder(item.name)
                    });
                }
            }

            VisionPopupMenu.DrawMenu(list.ToArray(), true);
        }, 0.15f);
    }
    /// <summary>
    /// Only the name is captured; the time is read when the menu item runs.
    /// </summary>
    private Action createEmotionOrder(string emo)
    {
        return () =>
        {
            var time = GetRepresentTime();
            behaviour.AddEmotionOrder(emo, time);
            RedrawEmotions();

        };
    }

    private void createBlinkOrder()
    {
        AddButtonClick(0);
    }
    internal void AddBlinkAt(float time)
    {
        // Every blink added here lasts a fixed 0.2 s.
        GetSource().Add(new CharacterBlink() { start = time, end = time + 0.2f });
        Redraw(ctrl);
    }
    public void ClickGraphicEvent(int button) {
        if (button == 1)
        {
            AddButtonClick();
        }
    }

    protected override float getDialogMaxDuration()
    {
        return 0.15f;
    }
}
