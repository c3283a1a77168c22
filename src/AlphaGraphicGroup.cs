/*
 * Fades or sets the alpha of every Graphic under this object, skipping those in Exclude. Setting
 * Alpha clamps the value to 0..1, snaps values very near the ends to exactly 0 or 1, and then
 * pushes the result to each Graphic. The pushed value either tweens through CrossFadeAlpha or is
 * written straight into each color.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AlphaGraphicGroup : MonoBehaviour
{
    public bool Fade;
    public bool IgnoreTimeScale;

    float m_Alpha_value;
    /// <summary>
    /// Alpha returns the clamped value as stored, not the snapped value that was applied. For
    /// example, setting 0.998 stores 0.998 but applies 1, and setting 0.003 (below 1/256, about
    /// 0.0039) stores 0.003 but applies 0.
    /// </summary>
    public float Alpha
    {
        get { return m_Alpha_value; }
        set
        {
            value = Mathf.Clamp01(value);
            m_Alpha_value = value;
            if (value < 1f / 256)
                value = 0;
            if (value > (0.996))
                value = 1;
            SetAlpha(value);
        }
    }
    public List<Graphic> Exclude = new List<Graphic>();
    public float FadeDuration = 0.25f;

    private void SetAlpha(float value)
    {
        // The children are found again on every set, so Graphics added later are included;
        // inactive children are not returned by this overload.
        var graphic = transform.GetComponentsInChildren<Graphic>();
        for (int i = 0; i < graphic.Length; i++)
        {
            if (Exclude.Contains(graphic[i]))
                continue;
            if (Fade)
            {
                // CrossFadeAlpha tweens the CanvasRenderer alpha and leaves Graphic.color
                // unchanged, so the two modes do not share state.
                graphic[i].CrossFadeAlpha(value, FadeDuration, IgnoreTimeScale);
            }
            else
            {
                var color = graphic[i].color;
                color.a = value;
                graphic[i].color = color;
            }
        }
    }
}
