/*
 * Drives a small button that, when clicked, hides itself and asks backgroundMusicUtility to show
 * the floating bar. Start places the button at a fixed anchored position, saves its color and
 * registers it, and registering deactivates it. Each frame, Update checks the public
 * MarkAsLoadNewBgm flag; a raised flag starts a short blink between the highlight color and the
 * saved color. The utility raises that flag after loading a new clip. SetActive fades the alpha
 * and scales the button with it.
 */
using TalbevikCor.Unity;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class backgroundMusicQuickButton : RectMonoBehaviour
{

    [SerializeField]
    Button button;
    IEnumerator animCor;
    /// <summary>
    /// Handle of the running blink, so a new blink request can stop the old one before starting.
    /// </summary>
    IEnumerator animBlik;

    Graphic mainGraphic;
    /// <summary>
    /// Starts true, so the first frame the button is active it blinks once; because Update runs
    /// only while the object is active, a flag raised while the button is hidden waits until it is
    /// shown.
    /// </summary>
    public bool MarkAsLoadNewBgm = true;
    Color lightOnColor = new Color(0.30196078431372549f, 0.49019607843137253f, 0.98f, 1f);
    Color mainColor;

    override protected void Start()
    {
        // Listeners run in this order: the button hides itself first, then the floating bar is
        // shown.
        button.onClick.AddListener(hideThisContent);
        button.onClick.AddListener(showFloatingBar);
        // Fixed offset of -(286, 136) - (20, 20) = (-306, -156) from the anchor.
        Rect.anchoredPosition = -new Vector2(286, 136) - new Vector2(20, 20);
        mainGraphic = GetComponent<Graphic>();
        // The starting color is saved so the blink can fade back to it.
        mainColor = mainGraphic.color;
        backgroundMusicUtility.tellInstance(this);

    }

    private void Update()
    {
        if (MarkAsLoadNewBgm)
        {
            // The flag is lowered before the blink starts, so each request produces one blink.
            MarkAsLoadNewBgm = false;
            if (animBlik != null)
            {
                TalbevikCor.Unity.CoroutineHelper.Kill(animBlik);
            }
            animBlik = TalbevikCor.Unity.CoroutineHelper.PushCoroutine(AnimateBlik());
        }
    }

    private IEnumerator AnimateBlik()
    {
        float shot = 0.3f;

        // Two on/off cycles of 0.3 s each, 1.2 s in all; each fade is waited out before the next
        // begins.
        mainGraphic.CrossFadeColor(lightOnColor, shot, true, true);
        yield return new WaitForSeconds(shot);
        mainGraphic.CrossFadeColor(mainColor, shot, true, true);
        yield return new WaitForSeconds(shot);
        mainGraphic.CrossFadeColor(lightOnColor, shot, true, true);
        yield return new WaitForSeconds(shot);
        mainGraphic.CrossFadeColor(mainColor, shot, true, true);
        yield return new WaitForSeconds(shot);
        animBlik = null;

    }

    private void showFloatingBar()
    {
        backgroundMusicUtility.ShowFloatingBar();
    }

    private void hideThisContent()
    {
        gameObject.SetActive(false);
    }

    public void SetActive(bool visible)
    {
        if (animCor != null) { TalbevikCor.Unity.CoroutineHelper.Kill(animCor); }
        animCor = TalbevikCor.Unity.CoroutineHelper.PushCoroutine(showhideAnimate(visible));
    }

    IEnumerator showhideAnimate(bool visible)
    {
        yield return null;
        gameObject.SetActive(true);
        CanvasGroup group = VisionHelper.RawComponent<UnityEngine.CanvasGroup>(this);
        float destinateAlpha = visible ? 1 : 0.6f;
        while (true)
        {
            if (Mathf.Abs(group.alpha - destinateAlpha) < 0.01f)
            {
                group.alpha = destinateAlpha;
                // Scale follows alpha, so hiding shrinks the button to 60% before it is
                // deactivated.
                this.transform.localScale = Vector3.one * group.alpha;
                break;
            }
            group.alpha = UnityEngine.Mathf.Lerp(group.alpha, destinateAlpha, 0.225f);
            this.transform.localScale = Vector3.one * group.alpha;
            yield return new WaitForEndOfFrame();
        }
        animCor = null;
        gameObject.SetActive(visible);
    }
}
