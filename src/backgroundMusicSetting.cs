/*
 * Edits the project's background music fade-in and fade-out times through two input fields. When
 * editing ends, the text is parsed with either a comma or a dot as the decimal mark and clamped to
 * 0–10. The result is written to the project only if it differs from the stored value. Visible
 * changes at the moment SetActive is called, while the fade coroutine runs a frame later.
 */
using TalbevikCor.Unity;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Vision.MovieDirector;
using static Vision.MovieDirector.Editor;

public class backgroundMusicSetting : RectMonoBehaviour
{
    [SerializeField]
    InputField fadeInInputField;
    [SerializeField]
    InputField fadeOutInputField;
    IEnumerator animCor;
    public bool Visible { get; private set; }
    /// <summary>
    /// Full width read at Start; it is used only to set the final width when an animation ends.
    /// </summary>
    float originWidth;

    override protected void Start()
    {
        originWidth = Rect.rect.size.x;
        backgroundMusicUtility.tellInstance(this);
        fadeInInputField.onEndEdit.AddListener(setFadeInTimeString);
        fadeOutInputField.onEndEdit.AddListener(setFadeOutTimeString);
    }

    private void setFadeOutTimeString(string arg0)
    {
        float parsed;
        // The comma becomes a dot before an invariant-culture parse, so "1,5" reads as 1.5. Text
        // that does not parse changes nothing.
        if (float.TryParse(arg0.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
        {
            MDProject proj = Vision.MovieDirector.Editor.Project;
            if (proj != null)
            {
                // Out-of-range values are pulled into 0–10: 12 becomes 10 and -3 becomes 0.
                parsed = Mathf.Clamp(parsed, 0, 10);
                // The field text is rewritten only when the stored value changes; typing 15 when
                // the fade is already 10 leaves "15" in the field.
                if (proj.bgmFadeOut != parsed)
                {
                    proj.SetFadeOut(parsed);
                    // "0.#" drops trailing zeros, so 10 shows as "10" and 2.5 as "2.5".
                    fadeOutInputField.text = parsed.ToString("0.#");
                }
            }
        }
    }

    private void setFadeInTimeString(string arg0)
    {
        float parsed;
        if (float.TryParse(arg0.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
        {
            MDProject proj = Vision.MovieDirector.Editor.Project;
            if (proj != null)
            {
                parsed = Mathf.Clamp(parsed, 0, 10);
                if (proj.bgmFadeIn != parsed)
                {
                    proj.SetFadeIn(parsed);
                    fadeInInputField.text = parsed.ToString("0.#");
                }
            }
        }
    }

    public void SetActive(bool visible)
    {
        // Set before the coroutine starts, so ShowSettingPanel reads the new state even while the
        // panel is still animating.
        Visible = visible;
        if (animCor != null) { TalbevikCor.Unity.CoroutineHelper.Kill(animCor); }
        animCor = TalbevikCor.Unity.CoroutineHelper.PushCoroutine(showhideAnimate(visible));
    }

    IEnumerator showhideAnimate(bool visible)
    {
        yield return null;
        gameObject.SetActive(true);
        UnityEngine.CanvasGroup group = VisionHelper.RawComponent<UnityEngine.CanvasGroup>(this);
        float destinateAlpha = visible ? 1 : 0.6f;
        while (true)
        {
            // Only alpha moves during the loop; the width jumps to target × originWidth at the
            // end, which is 0.6 × originWidth when hiding.
            if (UnityEngine.Mathf.Abs(group.alpha - destinateAlpha) < 0.01f)
            {
                UnityEngine.Vector2 xx = Rect.rect.size;
                group.alpha = destinateAlpha;
                xx.x = destinateAlpha * originWidth;
                Rect.sizeDelta = xx;
                break;
            }
            group.alpha = UnityEngine.Mathf.Lerp(group.alpha, destinateAlpha, 0.225f);
            yield return new UnityEngine.WaitForEndOfFrame();
        }
        animCor = null;
        gameObject.SetActive(visible);
    }
}
