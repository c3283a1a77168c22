/*
 * Scrolls a vertical stack of AutoHeightLayoutClips children using a Scrollbar and the mouse
 * wheel. Clips register themselves, and RunPositionClamp eases Offset toward scrollDestination. It
 * then gives each active clip, in sibling order, a target y stacked downward from Offset.
 * scrollDestination is only ever set from the slider value, so wheel input and SetOffsetBySlider
 * both move the slider, and its listener converts the 0–1 value back through Scrollable.
 * UpdateScroller runs every FixedUpdate: it measures total clip height, sizes or hides the slider
 * and recomputes Scrollable, while SetDirty keeps the easing running for two seconds so layout
 * changes settle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AutoHeightLayout : MonoBehaviour
{
    [SerializeField]
    private Scrollbar slider;
    public float speed = 35f;
    [SerializeField]
    private AnimationCurve ScrollSpeedCurve;
    private List<AutoHeightLayoutClips> clips = new List<AutoHeightLayoutClips>();
    public RangeF range = new RangeF() { Min = 0, Max = 0 };
    public float ContentHeight { get; private set; }

    public float Scrollable { get; private set; }

    private void Start()
    {
        slider.onValueChanged.AddListener(slidervaluechanged);
        RunPositionClamp();
    }

    private void slidervaluechanged(float arg0)
    {
        ValidateValue();
    }

    private void ValidateValue()
    {
        // Slider fraction times scrollable distance: with Scrollable 320 and the slider at 0.25
        // the destination is 80.
        scrollDestination =  slider.value * Scrollable;
        SetDirty();
    }

    private void Update()
    {
        if (PointerOverTimelineArea())
        {
            // While UserInputUtility.Get(0) is true the wheel is ignored for this frame.
            if (UserInputUtility.Get(0))
                return;
            // The wheel delta is reshaped by ScrollSpeedCurve and scaled by speed; without
            // LeftControl it moves the offset, with LeftControl held the same delta goes to
            // RulerHeaderDrawer instead.
            float scroll = UserInputUtility.GetMouseWheel();
            var value = ScrollSpeedCurve.Evaluate(scroll);

            if (!UserInputUtility.Get(KeyCode.LeftControl))
            {
                if (Scrollable != 0)
                {
                    var offset = Offset;
                    offset -= (value * speed);
                    SetOffsetBySlider(offset);
                }
            }
            else
            {

                RulerHeaderDrawer.ApplyScrollDelta(value * speed);
            }
        }
    }

    internal void SetDirty()
    {
        // FixedUpdate keeps calling RunPositionClamp until this time even when Offset already
        // equals the destination, so clips that changed height or activity get re-stacked.
        clampStopTime = Time.time + 2f;
    }

    public void SetOffsetBySlider(float value)
    {
        // Goes through the slider rather than setting scrollDestination directly: with Scrollable
        // 500, a value of 250 gives slider 0.5, whose listener sets scrollDestination back to 250;
        // values outside 0..500 are pinned first.
        value = Mathf.Clamp(value, 0, Scrollable);
        if (Scrollable > 0)
        {
            SetSliderValue((value / Scrollable));
        }
        else
        {
            SetSliderValue(0);
        }
    }

    private void SetSliderValue(float value = 0f)
    {
        // Non-finite fractions fall back to 0; the value is also clamped to 0..1 and only written
        // when it differs, so the slider is not touched when nothing changed.
        if (float.IsNaN(value) || float.IsInfinity(value)) 
            value = 0;
        if (slider.value != value)

            slider.value = Mathf.Clamp01(value);
    }

    private bool PointerOverTimelineArea()
    {
        var mouse = UserInputUtility.MousePosition;
        var trans = transform as RectTransform;
        // Compares the pointer y with the rect's height, so only pointer heights below that value
        // count as over the area.
        return mouse.y < trans.rect.height;
    }

    float scrollDestination;


    public float Offset;
    float clampStopTime;
    private void FixedUpdate()
    {
        if (Offset != scrollDestination || clampStopTime > Time.time)
            RunPositionClamp();
        UpdateScroller();
    }

    private void OnEnable()
    {
        RunPositionClamp();
    }

    private void UpdateScroller()
    {
        // Rect size
        var height = ((this.transform as RectTransform).rect.height);
        // Inactive clips report height 0, so ct is the height of visible content only.
        float ct = 0;
        for (int i = 0; i < clips.Count; i++)
        {
            var clip = clips[i];
            ct += clip.ItemHeight;
        }
        // A change in total height marks the layout dirty so clips are re-stacked.
        if(ct != ContentHeight)
        {
            ContentHeight = ct;
            SetDirty();
        }

        // With no content nothing below runs, and Scrollable keeps its previous value.
        if (ct != 0)
        {
            // Example: height 300 and ct 600 give scale 0.5, slider size 0.6 and Scrollable 600 -
            // 300 + 20 = 320; when content fits (scale at least 1) the slider is hidden and its
            // size is 1.
            float scale = height / ct;
            if (scale >= 1)
            {
                slider.gameObject.SetActive(false);
            }
            else
            {
                slider.gameObject.SetActive(true);
            }

            slider.size = (Mathf.Clamp01(scale) * 0.8f) + 0.2f;
            float css = ct - height + 20;
            css = Mathf.Clamp(css, 0, float.PositiveInfinity);
            if(Scrollable != css)
            {
                Scrollable = css;
                // Re-derives the destination from the current slider fraction, so the view keeps
                // the same relative position when Scrollable changes.
                ValidateValue();
            }



        }
    }

    private void RunPositionClamp()
    {
        // Moves 25.5% of the remaining distance per call and snaps once within 1 unit: going from
        // 0 toward 100 it passes 25.5, then 44.5, and so on.
        Offset =  Mathf.Lerp(Offset, scrollDestination, 0.255f);
        if (Mathf.Abs(Offset - scrollDestination) < 1)
        {
            Offset = scrollDestination;
        }

        float startPosition = 0 + Offset;
        // Drops destroyed clips, which compare as false, then orders the rest by sibling index so
        // hierarchy order decides stacking.
        clips.RemoveAll(item => !item);
        clips.Sort((a,b)=> a.transform.GetSiblingIndex().CompareTo(b.transform.GetSiblingIndex()));
        for (int i = 0; i < clips.Count; i++)
        {
            var clip = clips[i];
            if (clip.gameObject.activeInHierarchy)
            {
                // Each active clip's target is the running total below Offset: with Offset 0 and
                // heights 30 and 50 the targets are -30 and -80.
                startPosition -= clip.ItemHeight;
                clip.SetPosition(startPosition);
            }
        }
    }

    public bool Contains(AutoHeightLayoutClips clip)
    {
        return clips.Contains(clip);
    }

    internal void Register(AutoHeightLayoutClips clip)
    {
        // Register and UnRegister re-stack immediately instead of waiting for FixedUpdate.
        if (clips != null)
            clips.Add(clip);
        RunPositionClamp();
    }
    internal void UnRegister(AutoHeightLayoutClips clip)
    {
        if(clips != null)
            clips.Remove(clip);
        RunPositionClamp();
    }
}
